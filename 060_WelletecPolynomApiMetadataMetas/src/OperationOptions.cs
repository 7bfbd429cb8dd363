using System;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    /// <summary>
    /// Bit flags stored in a byte, so every option has to fit in the eight bits 0x01 through 0x80.
    /// Options combine with OR, for example Unsafe | NoEvents = 0x03.
    /// </summary>
    [Flags]
    public enum OperationOptions : byte
    {
        /// <summary>
        /// None means no option bits are set. This is the default value of the enum.
        /// </summary>
        None = 0,

        Unsafe = 0x01,

        /// <summary>
        /// При вызове операции не происходит создания событий.
        /// </summary>
        NoEvents = 0x02
    }
}
