using System.ComponentModel;

namespace Welletec.GARVANEX.Console.Data
{

    /// <summary>
    /// Критерии объема ОЗУ ОС обнаруженного оборудования
    /// </summary>
    public enum OSMemoryCriteria
    {

        /// <summary>
        /// меньше 2-х
        /// </summary>
        [Description("< 2")]
        o2 = 2,

        /// <summary>
        /// больше 2-х и меньше 4
        /// </summary>
        [Description(">= 2 и < 4")]
        o4 = 4,

        /// <summary>
        /// больше 4 и меньше 8
        /// </summary>
        [Description(">= 4 и < 8")]
        o8 = 8,

        /// <summary>
        /// больше 8 и меньше 16
        /// </summary>
        [Description(">= 8 и < 16")]
        o16 = 16,

        /// <summary>
        /// больше 16 и меньше 32
        /// </summary>
        [Description(">= 16 и < 32")]
        o32 = 32,

        /// <summary>
        /// больше 32 
        /// </summary>
        [Description(">= 32")]
        o128 = 128
    }
}
