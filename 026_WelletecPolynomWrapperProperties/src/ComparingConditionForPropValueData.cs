using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Comparing condition that holds its own property value (a direct value of one property definition).
/// </summary>
public class ComparingConditionForPropValueData : ComparingConditionData, IComparingConditionForPropValueData
{
    protected ComparingConditionForPropValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public new static IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ComparingConditionForPropValueData));
    }

    public new static IRunTimeAttribute AttributeIsEnabled => (IRunTimeAttribute) RunTimeClass().AllMembers[0];

    public new static IRunTimeRole RoleCompatibilityCondition => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public new static IRunTimeRole RoleComparingConditionDefinition => (IRunTimeRole) RunTimeClass().AllMembers[2];

    public static IRunTimeRole RolePropDef => (IRunTimeRole) RunTimeClass().AllMembers[3];

    public static IRunTimeRole RoleDirectPropValueData => (IRunTimeRole) RunTimeClass().AllMembers[4];

    public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData =>
        (ICoreObjectWrapperCollection<IDirectPropValueData>) GetMemberValue(RoleDirectPropValueData);

    public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef =>
        (ICoreObjectWrapperCollection<IPropertyDefinitionData>) GetMemberValue(RolePropDef);

    public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj) => (IDirectPropValueData) EnsureByRole(RolePropDef, obj);

    public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj) => (IDirectPropValueData) GetByRole(RolePropDef, obj);

    public bool RemoveRolePropDef(IPropertyDefinitionData obj)
    {
        var linkObject = (IDirectPropValueData) GetByRole(RolePropDef, obj);
        if (linkObject == null)
        {
            return false;
        }

        linkObject.PrivateDelete();
        return true;
    }
}
