namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <summary>
/// Возвращает данные о связанных понятиях, с данным свойством
/// </summary>
public class LinkedPropertyInfoRef : IdentifiableObject, ILinkedPropertyInfoRef
{
    /// <inheritdoc/>
    public IIdentifiableObject? LinkDefinitionEnd { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject? LinkableItem { get; set; }

    /// <inheritdoc />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
