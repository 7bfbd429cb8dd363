using System;

namespace Welletec.Reports.IO
{
    /// <summary>
    /// Flag values can be combined, for example SectorRecycle | EraseFreeSectors gives 6.
    /// </summary>
    [Flags]
    internal enum CompoundFileConfigurations
    {
        /// <summary>
        /// Using default configuration.
        /// </summary>
        Default = 1,

        /// <summary>
        /// Recycle empty sectors.
        /// </summary>
        SectorRecycle = 2,

        /// <summary>
        /// Erase empty sectors by filling with 0xff.
        /// </summary>
        EraseFreeSectors = 4,

        /// <summary>
        /// Do not throw exception when parsing CompoundFile validation error.
        /// </summary>
        NoValidationException = 8
    }
}
