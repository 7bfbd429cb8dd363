/*
 * Exposes a comparing-condition-definition end object as typed properties: two single-valued roles
 * for the source and destination definitions and two collection roles for property qualifiers, all
 * resolved by position in this class's AllMembers. The collection properties are read-only; the
 * PropertyQualifier role is handled through the Ensure/Get/Remove trio, which passes a qualifier
 * object to the base role helpers and casts what they return to the link type
 * IComparingConditionDefinitionPropertyQualifier. Removal deletes that link object, not the
 * qualifier passed in.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

public class ComparingConditionDefinitionEndData : CoreObject, IComparingConditionDefinitionEndData
{
    /// <summary>
    /// Protected, so outside code cannot create this class with new; all arguments pass unchanged
    /// to CoreObject.
    /// </summary>
    protected ComparingConditionDefinitionEndData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) 
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public new void Delete()
    {
        base.PrivateDelete();
    }

    public static IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (ComparingConditionDefinitionEndData));
    }

    /// <summary>
    /// The order 0 to 3 is an invariant of the run-time model; both collection roles and both
    /// definition roles depend on it, and a shifted index binds a property to the wrong member.
    /// </summary>
    public static IRunTimeRole RolePropertyQualifier => (IRunTimeRole) RunTimeClass().AllMembers[0];

    public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public static IRunTimeRole RoleComparingConditionDefinitionSource => (IRunTimeRole) RunTimeClass().AllMembers[2];

    public static IRunTimeRole RoleComparingConditionDefinitionDestination => (IRunTimeRole) RunTimeClass().AllMembers[3];

    public IComparingConditionDefinitionData ComparingConditionDefinitionDestination
    {
        get => (IComparingConditionDefinitionData) base.GetMemberValue(RoleComparingConditionDefinitionDestination);
        set => base.SetMemberValue(RoleComparingConditionDefinitionDestination, value);
    }

    public ICoreObjectWrapperCollection<IComparingConditionDefinitionPropertyQualifier> ComparingConditionDefinitionPropertyQualifier => (ICoreObjectWrapperCollection<IComparingConditionDefinitionPropertyQualifier>) base.GetMemberValue(RoleComparingConditionDefinitionPropertyQualifier);

    public IComparingConditionDefinitionData ComparingConditionDefinitionSource
    {
        get => (IComparingConditionDefinitionData) base.GetMemberValue(RoleComparingConditionDefinitionSource);
        set => base.SetMemberValue(RoleComparingConditionDefinitionSource, value);
    }

    public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier => (ICoreObjectWrapperCollection<IPropertyQualifierData>) base.GetMemberValue(RolePropertyQualifier);

    public IComparingConditionDefinitionPropertyQualifier EnsureRolePropertyQualifier(IPropertyQualifierData obj)
    {
        // The result is cast to the link type and, unlike GetRolePropertyQualifier, is declared
        // non-nullable.
        return (IComparingConditionDefinitionPropertyQualifier) base.EnsureByRole(RolePropertyQualifier, obj);
    }

    public IComparingConditionDefinitionPropertyQualifier? GetRolePropertyQualifier(IPropertyQualifierData obj)
    {
        return (IComparingConditionDefinitionPropertyQualifier) base.GetByRole(RolePropertyQualifier, obj);
    }

    /// <summary>
    /// Returns false without side effects when GetByRole yields null for obj; the explicit
    /// reference cast passes null through without throwing. Otherwise the found link object is
    /// deleted through its PrivateDelete and true is returned.
    /// </summary>
    public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj)
    {
        IComparingConditionDefinitionPropertyQualifier objectByRole = (IComparingConditionDefinitionPropertyQualifier) base.GetByRole(RolePropertyQualifier, obj);
        if (objectByRole == null)
            return false;
        objectByRole.PrivateDelete();
        return true;
    }
}
