/*
 * Abstract base for compatibility conditions built on CustomConditionData, binding seven run-time
 * members by position 0 to 6 in this class's AllMembers. Only two of them get typed instance
 * properties here: the ComparingCondition collection and the single LinkDefinitionEnd role.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

public abstract class CompatibilityConditionData : CustomConditionData, ICompatibilityConditionData
{
    protected CompatibilityConditionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public static IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (CompatibilityConditionData));
    }

    /// <summary>
    /// Indices 0 to 6 must follow the member order of the run-time class; pointing an attribute
    /// accessor at a role slot, or the reverse, makes the cast throw InvalidCastException.
    /// </summary>
    public static IRunTimeAttribute AttributeId => (IRunTimeAttribute) RunTimeClass().AllMembers[0];

    public static IRunTimeRole RoleScopeStoredCondition => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public static IRunTimeAttribute AttributeEnabled => (IRunTimeAttribute) RunTimeClass().AllMembers[2];

    public static IRunTimeRole RoleComplexCondition => (IRunTimeRole) RunTimeClass().AllMembers[3];

    public static IRunTimeRole RoleStoredCondition => (IRunTimeRole) RunTimeClass().AllMembers[4];

    public static IRunTimeRole RoleLinkDefinitionEnd => (IRunTimeRole) RunTimeClass().AllMembers[5];

    public static IRunTimeRole RoleComparingCondition => (IRunTimeRole) RunTimeClass().AllMembers[6];

    /// <summary>
    /// Read-only: there is no setter, so entries are changed through the returned collection. The
    /// value is cast to a wrapper collection of IComparingConditionData, so the member at position
    /// 6 must yield such a collection.
    /// </summary>
    public ICoreObjectWrapperCollection<IComparingConditionData> ComparingCondition => (ICoreObjectWrapperCollection<IComparingConditionData>) base.GetMemberValue((IRunTimeClassifierMember) RoleComparingCondition);

    public ILinkDefinitionEndData LinkDefinitionEnd
    {
        get => (ILinkDefinitionEndData) base.GetMemberValue(RoleLinkDefinitionEnd);
        set => base.SetMemberValue(RoleLinkDefinitionEnd, value);
    }
}
