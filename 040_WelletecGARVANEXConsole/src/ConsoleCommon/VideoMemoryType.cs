using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Видеоконтроллер (тип видеопамяти)
    /// </summary>
    public enum VideoMemoryType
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
        /// VRAM
        /// </summary>
        [Description("VRAM")]
        VRAM = 3,

        /// <summary>
        /// DRAM
        /// </summary>
        [Description("DRAM")]
        DRAM = 4,

        /// <summary>
        /// SRAM
        /// </summary>
        [Description("SRAM")]
        SRAM = 5,

        /// <summary>
        /// WRAM
        /// </summary>
        [Description("WRAM")]
        WRAM = 6,

        /// <summary>
        /// EDORAM
        /// </summary>
        [Description("EDORAM")]
        EDORAM = 7,

        /// <summary>
        /// Burst Synchronous DRAM
        /// </summary>
        [Description("Burst Synchronous DRAM")]
        BurstSynchronousDRAM = 8,

        /// <summary>
        /// Pipelined Burst SRAM
        /// </summary>
        [Description("Pipelined Burst SRAM")]
        PipelinedBurstSRAM = 9,

        /// <summary>
        /// CDRAM
        /// </summary>
        [Description("CDRAM")]
        CDRAM = 10,

        /// <summary>
        /// 3DRAM
        /// </summary>
        [Description("3DRAM")]
        x3DRAM = 11,

        /// <summary>
        /// SDRAM
        /// </summary>
        [Description("SDRAM")]
        SDRAM = 12,

        /// <summary>
        /// SGRAM
        /// </summary>
        [Description("SGRAM")]
        SGRAM = 13
    }
}
