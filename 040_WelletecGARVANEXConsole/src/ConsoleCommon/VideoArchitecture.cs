using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Видеоконтроллер (архитектура видеопамяти) список задач
    /// </summary>
    public enum VideoArchitecture
    {

        /// <summary>
        /// Другое
        /// </summary>
        [Description("Другое")]
        Other = 1,

        /// <summary>
        /// Неизвестный тип
        /// </summary>
        [Description("Неизвестный тип")]
        Unknown = 2,

        /// <summary>
        /// CGA
        /// </summary>
        [Description("CGA")]
        CGA = 3,

        /// <summary>
        /// EGA
        /// </summary>
        [Description("EGA")]
        EGA = 4,

        /// <summary>
        /// VGA
        /// </summary>
        [Description("VGA")]
        VGA = 5,

        /// <summary>
        /// SVGA
        /// </summary>
        [Description("SVGA")]
        SVGA = 6,

        /// <summary>
        /// MDA
        /// </summary>
        [Description("MDA")]
        MDA = 7,

        /// <summary>
        /// HGC
        /// </summary>
        [Description("HGC")]
        HGC = 8,

        /// <summary>
        /// MCGA
        /// </summary>
        [Description("MCGA")]
        MCGA = 9,

        /// <summary>
        /// 8514A
        /// </summary>
        [Description("8514A")]
        x8514A = 10,

        /// <summary>
        /// XGA
        /// </summary>
        [Description("XGA")]
        XGA = 11,

        /// <summary>
        /// Linear Frame Buffer
        /// </summary>
        [Description("Linear Frame Buffer")]
        LinearFrameBuffer = 12,

        /// <summary>
        /// PC-98
        /// </summary>
        [Description("PC-98")]
        PC98 = 160
    }
}
