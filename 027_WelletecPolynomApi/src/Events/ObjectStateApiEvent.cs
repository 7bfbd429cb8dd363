using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Interfaces;

namespace Welletec.Polynom.Api.Events;

/// <summary>
/// An event about a change in the state of the business object.
/// </summary>
public class ObjectStateApiEvent : ApiEvent
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="identifier">Identifier of the object whose state has changed.</param>
    /// <param name="state"></param>
    public ObjectStateApiEvent(ApiObjectIdentifier identifier, int state) : base(identifier, ApiEventType.ObjectStateChanged)
    {
        // The state is kept as a raw int. This class overrides no equality, so two events compare
        // by reference.
        State = state;
    }

    /// <summary>
    /// What was the state.
    /// </summary>
    public int State { get; }
}
