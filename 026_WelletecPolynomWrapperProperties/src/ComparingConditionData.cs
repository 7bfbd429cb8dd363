/*
 * Wraps a stored engine object of the comparing-condition class as typed C# properties: each
 * property reads or writes through the base GetMemberValue/SetMemberValue with a run-time member
 * descriptor, and each descriptor is picked by its position in this class's AllMembers list. The
 * static descriptor accessors call RunTimeClass() on every access, so each property read or write
 * first looks up this type's classifier through RunTimeModelManagerFactory.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

public abstract class ComparingConditionData : CoreObject, IComparingConditionData
{
    protected ComparingConditionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) 
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// Hides rather than overrides the inherited Delete, so a caller holding this object typed as
    /// CoreObject reaches the base Delete, not PrivateDelete.
    /// </summary>
    public new void Delete()
    {
        PrivateDelete();
    }

    public static IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (ComparingConditionData));
    }

    /// <summary>
    /// Positions 0, 1 and 2 must match the member order of the run-time class; if that order
    /// changes, a property binds to a different member or the cast throws InvalidCastException.
    /// </summary>
    public static IRunTimeAttribute AttributeIsEnabled => (IRunTimeAttribute) RunTimeClass().AllMembers[0];

    public static IRunTimeRole RoleCompatibilityCondition => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public static IRunTimeRole RoleComparingConditionDefinition => (IRunTimeRole) RunTimeClass().AllMembers[2];

    public bool IsEnabled
    {
        // Unboxing cast: a null stored value makes this getter throw instead of returning false.
        get => (bool) base.GetMemberValue(AttributeIsEnabled);
        set => base.SetMemberValue(AttributeIsEnabled, value);
    }

    public IComparingConditionDefinitionData ComparingConditionDefinition
    {
        get => (IComparingConditionDefinitionData) base.GetMemberValue(RoleComparingConditionDefinition);
        set => base.SetMemberValue(RoleComparingConditionDefinition, value);
    }

    public ICompatibilityConditionData CompatibilityCondition
    {
        get => (ICompatibilityConditionData) base.GetMemberValue(RoleCompatibilityCondition);
        set => base.SetMemberValue(RoleCompatibilityCondition, value);
    }
}
