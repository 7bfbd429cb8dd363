using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

/// <summary>
/// Генератор класса AccountableSecurityElementsContainerData
/// </summary>
/// <inheritdoc cref="Welletec.Polynom.Engine.Core.Entity.Object.CoreObject" />
/// <inheritdoc cref="IAccountableSecurityElementsContainerData" />
public class AccountableSecurityElementsContainerData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, IAccountableSecurityElementsContainerData
{
    protected AccountableSecurityElementsContainerData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <inheritdoc cref="Welletec.Polynom.Engine.Core.Interfaces.ICoreObject.Delete" />
    public void Delete()
    {
        this.PrivateDelete();
    }

    /// <summary>
    /// Run-time-класс AccountableSecurityElementsContainerData
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
    {
        // Keyed by this CLR type. The cast throws InvalidCastException if the classifier is not a
        // run-time class.
        return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(AccountableSecurityElementsContainerData));
    }

    /// <summary>
    /// Роль RoleContainerOwner
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainerOwner
    {
        get
        {
            // Order must stay owner 0, security elements 1, link objects 2, matching
            // IAccountableSecurityElementsContainerDataProxy.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[0];
        }
    }

    /// <summary>
    /// Роль RoleSecurityElements
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurityElements
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[1];
        }
    }

    /// <summary>
    /// Роль RoleSecurityElementsToContainerData
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSecurityElementsToContainerData
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];
        }
    }

    /// <summary>
    /// Владелец контейнера
    /// </summary>
    public IAccountableSecurityElementsContainerOwnerData ContainerOwner
    {
        get
        {
            return (IAccountableSecurityElementsContainerOwnerData)this.GetMemberValue(RoleContainerOwner);
        }

        set
        {
            this.SetMemberValue(RoleContainerOwner, value);
        }
    }

    /// <summary>
    /// Элементы безопасности
    /// </summary>
    public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Security.ISecurityElementData> SecurityElements
    {
        get
        {
            // Read-only because there is no setter. Membership changes go through
            // EnsureRoleSecurityElements and RemoveRoleSecurityElements.
            return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Security.ISecurityElementData>)this.GetMemberValue(RoleSecurityElements);
        }
    }

    /// <summary>
    /// Получить или создать элемент коллекци.
    /// </summary>
    /// <remarks>
    /// Если такого эдемента не нашлось в коллекции, то он будет создан.
    /// </remarks>
    /// <inheritdoc cref="RoleSecurityElements" />
    public ISecurityElementsToContainerData EnsureRoleSecurityElements(Welletec.Polynom.Wrapper.Security.ISecurityElementData obj)
    {
        // Returns the link object for obj, not obj itself. Per the remarks, an existing link is
        // returned instead of a new one being created.
        return (ISecurityElementsToContainerData)this.EnsureByRole(AccountableSecurityElementsContainerData.RoleSecurityElements, obj);
    }

    /// <summary>
    /// Получить элемент коллекци.
    /// </summary>
    /// <remarks>
    /// Если такого эдемента не нашлось в коллекции, то будет возвращен null.
    /// </remarks>
    /// <inheritdoc cref="RoleSecurityElements" />
    public ISecurityElementsToContainerData GetRoleSecurityElements(Welletec.Polynom.Wrapper.Security.ISecurityElementData obj)
    {
        // Null means obj has no link to this container; callers must check before using the
        // result.
        return (ISecurityElementsToContainerData)this.GetByRole(AccountableSecurityElementsContainerData.RoleSecurityElements, obj);
    }

    /// <summary>
    /// Удалить элемент коллекци.
    /// </summary>
    /// <returns>
    /// true - если обякт удалили из коллекции, или false в случае если его там не оказалось.
    /// </returns>
    /// <inheritdoc cref="RoleSecurityElements" />
    public bool RemoveRoleSecurityElements(Welletec.Polynom.Wrapper.Security.ISecurityElementData obj)
    {
        // Looks up the link object that ties obj to this container. A null result means obj is not
        // linked, so nothing is deleted.
        var key = (ISecurityElementsToContainerData)this.GetByRole(AccountableSecurityElementsContainerData.RoleSecurityElements, obj);
        if (key == null)
        {
            return false;
        }

        // Only the link is deleted; the security element itself stays. The call goes through
        // ISecurityElementsToContainerData, so that interface must expose PrivateDelete.
        key.PrivateDelete();
        return true;
    }

    /// <summary>
    /// Связи элементов безопасности с контейнером
    /// </summary>
    public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ISecurityElementsToContainerData> SecurityElementsToContainerData
    {
        get
        {
            // These are the link objects themselves, as opposed to the elements they point to in
            // SecurityElements.
            return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<ISecurityElementsToContainerData>)this.GetMemberValue(RoleSecurityElementsToContainerData);
        }
    }
}
