/*
 * Wraps one link object between a security-element container and a single security element.
 * AccountableSecurityElementsContainerData obtains, looks up and deletes these links through
 * EnsureRoleSecurityElements, GetRoleSecurityElements and RemoveRoleSecurityElements, and lists
 * them in its SecurityElementsToContainerData collection. Each link holds one container and one
 * element. Both are read and written through the base object using the role descriptors at
 * positions 0 and 1 of this type's run-time class.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

/// <summary>
/// Генератор класса SecurityElementsToContainerData
/// </summary>
/// <inheritdoc cref="Welletec.Polynom.Engine.Core.Entity.Object.CoreObject" />
/// <inheritdoc cref="ISecurityElementsToContainerData" />
public class SecurityElementsToContainerData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, ISecurityElementsToContainerData
{
    /// <summary>
    /// Protected, so callers do not build instances directly; when the last two arguments are left
    /// out, the link is persistent and marked as changed.
    /// </summary>
    protected SecurityElementsToContainerData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <inheritdoc cref="Welletec.Polynom.Engine.Core.Interfaces.ICoreObject.Delete" />
    public void Delete()
    {
        // RemoveRoleSecurityElements in the container class calls this same PrivateDelete directly
        // on the link it finds.
        this.PrivateDelete();
    }

    /// <summary>
    /// Run-time-класс SecurityElementsToContainerData
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
    {
        // Looked up again on each call; both role accessors go through here, so nothing is cached.
        return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SecurityElementsToContainerData));
    }

    /// <summary>
    /// Роль RoleContainers
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainers
    {
        get
        {
            // Position 0 must be a role, or this cast throws InvalidCastException; the interface
            // proxy uses the same index.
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
    /// Контейнер
    /// </summary>
    public IAccountableSecurityElementsContainerData Containers
    {
        get
        {
            // A null value comes back as null; a value that does not implement the container
            // interface makes the cast throw.
            return (IAccountableSecurityElementsContainerData)this.GetMemberValue(RoleContainers);
        }

        set
        {
            this.SetMemberValue(RoleContainers, value);
        }
    }

    /// <summary>
    /// Элемент безопасности
    /// </summary>
    public Welletec.Polynom.Wrapper.Security.ISecurityElementData SecurityElements
    {
        get
        {
            // Single-valued, unlike the container's SecurityElements collection; the same cast
            // rules as Containers apply.
            return (Welletec.Polynom.Wrapper.Security.ISecurityElementData)this.GetMemberValue(RoleSecurityElements);
        }

        set
        {
            // The value, including null, goes straight to the base object; this wrapper performs
            // no checks of its own.
            this.SetMemberValue(RoleSecurityElements, value);
        }
    }
}
