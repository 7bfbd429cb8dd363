/*
 * Exposes a named property-owner scope as an API object. The constructor turns the wrapped scope
 * into an API identifier through the object manager's id mapper and identifier converter, and
 * keeps the scope for later reads. Attribute reads go to the base class first and fall back to the
 * scope's Name only when the base does not claim the index.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Реализация именованной области видимости для взаимодействия на сервере
/// </summary>
internal class NamedPropertyOwnerScopeImpl : PropertyOwnerScopeImpl
{
    /// <summary>
    /// Получить объект именованной области видимости
    /// </summary>
    public INamedPropertyOwnerScope NamedPropertyOwnerScope { get; }

    protected NamedPropertyOwnerScopeImpl(ObjectManager objectManager, INamedPropertyOwnerScope namedPropertyOwnerScope) : base(objectManager, Meta.NamedPropertyOwnerScope,
        namedPropertyOwnerScope, objectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(objectManager.ObjectIdMapper.GetFullMdmApiObjectIdentifier(namedPropertyOwnerScope)))
    {
        NamedPropertyOwnerScope = namedPropertyOwnerScope;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value)) 
            return true;

        // Name is checked only after the base returns false, so any index the base serves takes
        // precedence.
        if (Meta.NamedPropertyOwnerScope.Name.Match(index))
        {
            value = NamedPropertyOwnerScope.Name;
            return true;
        }

        return false;
    }
}
