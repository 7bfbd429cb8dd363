/*
 * Concrete compatibility condition for property values that adds no members; it re-declares all
 * seven static accessors with new so that they look up this class's classifier instead of
 * CompatibilityConditionData's.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

public class CompatibilityConditionForPropValueData : CompatibilityConditionData, ICompatibilityConditionForPropValueData
{
    protected CompatibilityConditionForPropValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public new static IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (CompatibilityConditionForPropValueData));
    }

    /// <summary>
    /// Reusing indices 0 to 6 assumes this class's AllMembers lists the inherited members first and
    /// in the same order as the base. Instance properties inherited from the base still call the
    /// base accessors, because static member references are resolved at compile time.
    /// </summary>
    public new static IRunTimeAttribute AttributeId => (IRunTimeAttribute) RunTimeClass().AllMembers[0];

    public new static IRunTimeRole RoleScopeStoredCondition => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public new static IRunTimeAttribute AttributeEnabled => (IRunTimeAttribute) RunTimeClass().AllMembers[2];

    public new static IRunTimeRole RoleComplexCondition => (IRunTimeRole) RunTimeClass().AllMembers[3];

    public new static IRunTimeRole RoleStoredCondition => (IRunTimeRole) RunTimeClass().AllMembers[4];

    public new static IRunTimeRole RoleLinkDefinitionEnd => (IRunTimeRole) RunTimeClass().AllMembers[5];

    public new static IRunTimeRole RoleComparingCondition => (IRunTimeRole) RunTimeClass().AllMembers[6];
}
