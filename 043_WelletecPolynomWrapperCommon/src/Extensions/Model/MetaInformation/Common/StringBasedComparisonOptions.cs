using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// Опции для сравнения строковых данных
    /// </summary>
    [Flags]
    public enum StringBasedComparisonOptions : uint
    {
        /// <summary>
        /// Flags can be combined. 3 means a case-sensitive partial match.
        /// </summary>
        None = 0,
        CaseSensitive = 1, //чувствительность к регистру
        PartialEntry = 2, //Частичное совпадение - значения, где входит частично
        All = CaseSensitive | PartialEntry
    }
}
