/*
 * Data object for a property owner: a string Id, an obsolete write flag and a list of property
 * references that Add fills one at a time.
 */
namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IPropertyOwnerRef" />
public class PropertyOwnerRef : IdentifiableObject, IPropertyOwnerRef
{
    /// <inheritdoc />
    public string Id { get; set; } = string.Empty;

    /// <inheritdoc />
    public void Add(IPropertyRef? other)
    {
        // A null argument is skipped, so this method never puts a null entry into Properties.
        if (other == null)
        {
            return;
        }

        // No duplicate check here, so adding the same reference twice stores it twice.
        this.Properties.Add(other);
    }

    /// <inheritdoc />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    /// <inheritdoc />
    public List<IPropertyRef> Properties { get; set; } = new List<IPropertyRef>();
}
