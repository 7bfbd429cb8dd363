using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для дерева формул.
    /// </summary>
    [Flags]
    public enum FormulaTreeOptions
    {
        /// <summary>
        /// Default equals ShowFormulas; None leaves the tree without formulas.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Получаем формулы.
        /// </summary>
        ShowFormulas = 1,
        
        /// <summary>
        /// Параметры по умолчанию - только формулы.
        /// </summary>
        Default = ShowFormulas,
    }
}
