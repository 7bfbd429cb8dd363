using System;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Опции для фильтрации.
    /// </summary>
    [Flags]
    public enum TreeFilterOptions
    {
        /// <summary>
        /// Values are bits; Default is 1 | 2 | 4 = 7, without AbsoluteCode or ClassIdentifier.
        /// </summary>
        None = 0, // только по названию, не по предопределенным колонкам
        Name = 1,
        Description = 2,
        Code = 4,
        AbsoluteCode = 8,
        ClassIdentifier = 16,
        Default = Name | Description | Code,
    }
}
