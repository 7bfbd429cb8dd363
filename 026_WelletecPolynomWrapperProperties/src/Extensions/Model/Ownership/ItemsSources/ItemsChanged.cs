/*
 * A parameterless void delegate that signals that items changed; handlers receive no details.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ItemsSources;

public delegate void ItemsChanged();
