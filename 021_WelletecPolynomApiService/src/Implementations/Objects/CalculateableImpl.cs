/*
 * Adapts a model object that can calculate itself into the calculation unit the object manager
 * queues, forwarding Calculate to it.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal sealed class CalculateableImpl : ICalculateableImpl, IEquatable<ICalculateableImpl>
{
    private readonly ICalculateable _calculateable;

    public CalculateableImpl(ICalculateable calculateable)
    {
        _calculateable = calculateable;
    }

    public bool Equals(ICalculateableImpl? other)
    {
        // Two adapters are equal when they wrap the same model object, judged by that object's own
        // Equals, so two requests for one object compare equal.
        return other is CalculateableImpl calculateableImpl && Equals(calculateableImpl._calculateable, _calculateable);
    }

    public void Calculate()
    {
        _calculateable.Calculate();
    }

    /// <inheritdoc cref="ICalculateableImpl.ObjectSpace" />
    public IObjectSpace? ObjectSpace { get; }
}
