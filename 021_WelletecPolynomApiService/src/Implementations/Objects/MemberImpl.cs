/*
 * A queued recalculation of one named property on an event publisher: Calculate reads the property
 * by reflection and then announces a property change, and equality by publisher and name lets
 * identical requests compare equal.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class MemberImpl : ICalculateableImpl, IEquatable<ICalculateableImpl>
{
    private readonly IPublisher _publisher;
    private readonly string _propertyName;

    /// <summary>
    /// Null when the publisher is not a model object or any link in the chain is missing.
    /// </summary>
    public IObjectSpace? ObjectSpace => (_publisher as IModelObject)?.Data?.ObjectManager?.ObjectSpace();

    public MemberImpl(IPublisher publisher, string propertyName)
    {
        _publisher = publisher;
        _propertyName = propertyName;
    }

    public void Calculate()
    {
        if (_publisher is IAbleToDie needDieObject && !needDieObject.IsAlive)
            return;
        // Matches the plain name and also names ending in a dot plus the name, which is how
        // explicit interface implementations appear; NonPublic is needed because those are
        // private.
        var properies = _publisher.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Where(p => p.Name == _propertyName || p.Name.EndsWith("." + _propertyName));
        foreach (var property in properies)
        {
            // The value is discarded; the read is done only for the getter's effect.
            property.GetValue(_publisher);
        }
        _publisher.EmitEvent(new PropertyChangedEvent(_propertyName));
    }

    public bool Equals(ICalculateableImpl? other)
    {
        return other is MemberImpl memberImpl && Equals(_propertyName, memberImpl._propertyName) && Equals(_publisher, memberImpl._publisher);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as MemberImpl);
    }

    public override int GetHashCode()
    {
        // Combines both fields that Equals compares, so equal requests hash alike.
        return 13 * _propertyName.GetHashCode() + _publisher.GetHashCode();
    }
}
