using System.ComponentModel;

namespace Welletec.GARVANEX.Console.Data
{

    /// <summary>
    /// Критерии типа накопителя системного диска обнаруженного оборудования
    /// </summary>
    public enum SystemDriveTypeCriteria
    {

        /// <summary>
        /// HDD
        /// </summary>
        [Description("HDD")]
        o1 = 0,

        /// <summary>
        /// SSD
        /// </summary>
        [Description("SSD")]
        o2 = 1
    }
}
