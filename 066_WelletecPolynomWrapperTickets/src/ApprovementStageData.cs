/*
 * Wraps one engine object of the approvement stage class and gives typed access to its name, its
 * security-element container and its ticket context. Static accessors resolve the run-time class
 * for this type through the model manager factory and pick members by fixed position in its member
 * list. Instance properties hand those member descriptors to the base object's generic get and set
 * calls and cast the result. The class also implements the container-owner interface, so a stage
 * can be the owner end of a container link.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

/// <summary>
/// Генератор класса ApprovementStageData
/// </summary>
/// <inheritdoc cref="Welletec.Polynom.Engine.Core.Entity.Object.CoreObject" />
/// <inheritdoc cref="IApprovementStageData" />
/// <inheritdoc cref="IAccountableSecurityElementsContainerOwnerData" />
/// <inheritdoc cref="Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData" />
public class ApprovementStageData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, IApprovementStageData, IAccountableSecurityElementsContainerOwnerData
{
    /// <summary>
    /// Protected, so callers do not build instances directly; when the last two arguments are left
    /// out, the wrapper is persistent and marked as changed.
    /// </summary>
    protected ApprovementStageData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <inheritdoc cref="Welletec.Polynom.Engine.Core.Interfaces.ICoreObject.Delete" />
    public void Delete()
    {
        this.PrivateDelete();
    }

    /// <summary>
    /// Run-time-класс ApprovementStageData
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
    {
        // Resolved again on every call, and every role and attribute accessor below goes through
        // here, so this class caches nothing.
        return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ApprovementStageData));
    }

    /// <summary>
    /// Роль RoleContainer
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainer
    {
        get
        {
            // Positions 0, 1 and 2 are bound to the member order the model reports for this class;
            // a non-role at position 0 makes this cast throw InvalidCastException.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[0];
        }
    }

    /// <summary>
    /// Атрибут AttributeName
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName
    {
        get
        {
            // Cast to the attribute descriptor type, so the member at position 1 must be an
            // attribute, not a role.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
        }
    }

    /// <summary>
    /// Роль RoleTicketContext
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketContext
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];
        }
    }

    /// <summary>
    /// Имя этапа
    /// </summary>
    public string Name
    {
        get
        {
            // A null member value casts to a null string without throwing.
            return (string)this.GetMemberValue(AttributeName);
        }

        set
        {
            this.SetMemberValue(AttributeName, value);
        }
    }

    /// <summary>
    /// Контейнер
    /// </summary>
    public IAccountableSecurityElementsContainerData Container
    {
        get
        {
            // The cast throws InvalidCastException if the stored value does not implement the
            // container interface; null passes through as null.
            return (IAccountableSecurityElementsContainerData)this.GetMemberValue(RoleContainer);
        }

        set
        {
            this.SetMemberValue(RoleContainer, value);
        }
    }

    /// <summary>
    /// Контекст тикета, которому принадлежит этап
    /// </summary>
    public ITicketContextData TicketContext
    {
        get
        {
            // Same cast rule as Container: a null value comes back as null, and a value of another
            // type throws.
            return (ITicketContextData)this.GetMemberValue(RoleTicketContext);
        }

        set
        {
            this.SetMemberValue(RoleTicketContext, value);
        }
    }
}
