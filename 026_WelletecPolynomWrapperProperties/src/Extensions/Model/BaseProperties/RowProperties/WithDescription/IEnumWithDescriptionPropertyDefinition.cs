/*
 * Base contract for enumerations whose items carry a description; the bool, double, int and string
 * definitions narrow it with typed items and lookups.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;

/// <summary>
/// Свойство с описанием
/// </summary>
public interface IEnumWithDescriptionPropertyDefinition : IRowPropertyDefinition
{
    /// <summary>
    /// Subinterfaces hide this with a typed Items, so the static type used decides which collection
    /// a caller reaches.
    /// </summary>
    IModelCollection<IEnumWithDescriptionItem> Items { get; }

    bool Contains(object value);

    /// <summary>
    /// Matches on both value and description, unlike the value-only overload above.
    /// </summary>
    bool Contains(object value, string description);
}
