using System.ComponentModel;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{

    /// <summary>
    /// Описывает коды языков с описанием которые могут быть установлены в ОС
    /// </summary>
    public enum LanguageEnum
    {
        /// <summary>
        /// Китайский(упрощенный)
        /// </summary>
        [Description("Китайский(упрощенный)")]
        CHS = 4,
        
        /// <summary>
        /// Английский
        /// </summary>
        [Description("Английский")]
        ENG = 1033,
        
        /// <summary>
        /// Английский(Великобритания)
        /// </summary>
        [Description("Английский(Великобритания)")]
        GB = 2057,
        
        /// <summary>
        /// Немецкий
        /// </summary>
        [Description("Немецкий")]
        DE = 1031,
        
        /// <summary>
        /// Русский
        /// </summary>
        [Description("Русский")]
        RUS = 1049,
        
        /// <summary>
        /// Испанский
        /// </summary>
        [Description("Испанский")]
        ESP = 1034,
        
        /// <summary>
        /// Китайский
        /// </summary>
        [Description("Китайский")]
        CN = 2052,
        
        /// <summary>
        /// Украина
        /// </summary>
        [Description("Украина")]
        UA = 1058,
        
        /// <summary>
        /// Сербский
        /// </summary>
        [Description("Сербский")]
        SERB = 6170,
        
        /// <summary>
        /// Норвежский
        /// </summary>
        [Description("Норвежский")]
        NORW = 2068,
        
        /// <summary>
        /// Португальский
        /// </summary>
        [Description("Португальский")]
        PORT = 2070,
        
        /// <summary>
        /// Французский
        /// </summary>
        [Description("Французский")]
        FR = 1036,
        
        /// <summary>
        /// Маори
        /// </summary>
        [Description("Маори")]
        MAORI = 1153,
        
        /// <summary>
        /// Арабский
        /// </summary>
        [Description("Арабский")]
        SAUDA = 1025,
        
        /// <summary>
        /// Иврит
        /// </summary>
        [Description("Иврит")]
        IL = 1037,
        
        /// <summary>
        /// Китайский(традиционный)
        /// </summary>
        [Description("Китайский(традиционный)")]
        CHT = 31748,
    }
}
