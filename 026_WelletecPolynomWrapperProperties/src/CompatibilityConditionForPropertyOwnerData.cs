/*
 * Compatibility condition tied to a property value owner: besides re-declaring the seven inherited
 * static accessors against its own classifier, it adds the PropValueOwner role at position 7 and a
 * typed property for it.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

public class CompatibilityConditionForPropertyOwnerData : CompatibilityConditionData, ICompatibilityConditionForPropertyOwnerData
{
    protected CompatibilityConditionForPropertyOwnerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public static new IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (CompatibilityConditionForPropertyOwnerData));
    }

    /// <summary>
    /// Indices 0 to 6 mirror CompatibilityConditionData, so this classifier's AllMembers must keep
    /// the inherited members first and in base order.
    /// </summary>
    public static new IRunTimeAttribute AttributeId => (IRunTimeAttribute) RunTimeClass().AllMembers[0];

    public static new IRunTimeRole RoleScopeStoredCondition => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public static new IRunTimeAttribute AttributeEnabled => (IRunTimeAttribute) RunTimeClass().AllMembers[2];

    public static new IRunTimeRole RoleComplexCondition => (IRunTimeRole) RunTimeClass().AllMembers[3];

    public static new IRunTimeRole RoleStoredCondition => (IRunTimeRole) RunTimeClass().AllMembers[4];

    public static new IRunTimeRole RoleLinkDefinitionEnd => (IRunTimeRole) RunTimeClass().AllMembers[5];

    public static new IRunTimeRole RoleComparingCondition => (IRunTimeRole) RunTimeClass().AllMembers[6];

    /// <summary>
    /// Position 7 presumes exactly seven members ahead of it; one more inherited member would shift
    /// this accessor onto the wrong slot.
    /// </summary>
    public static IRunTimeRole RolePropValueOwner => (IRunTimeRole) RunTimeClass().AllMembers[7];

    /// <summary>
    /// Unlike the inherited properties, this one goes through this class's own RunTimeClass(), so
    /// it reads and writes the member as defined on the derived classifier.
    /// </summary>
    public IPropertyValueOwnerData PropValueOwner
    {
        get => (IPropertyValueOwnerData) base.GetMemberValue(RolePropValueOwner);
        set => base.SetMemberValue(RolePropValueOwner, value);
    }
}
