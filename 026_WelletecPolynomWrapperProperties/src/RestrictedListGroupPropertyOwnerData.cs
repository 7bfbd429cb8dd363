using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Link between a restricted list and a group property owner in it. Member order matches
/// IRestrictedListGroupPropertyOwnerDataProxy: 0 the list end, 1 the owner end.
/// </summary>
public class RestrictedListGroupPropertyOwnerData : CoreObject, IRestrictedListGroupPropertyOwnerData
{
    protected RestrictedListGroupPropertyOwnerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Normal)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public static IRunTimeClass RunTimeClass() =>
        (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RestrictedListGroupPropertyOwnerData));

    public static IRunTimeRole RoleRestrictedLists => (IRunTimeRole) RunTimeClass().AllMembers[0];

    public static IRunTimeRole RoleGroupPropertyOwners => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public IRestrictedListData RestrictedLists
    {
        get => (IRestrictedListData) GetMemberValue(RoleRestrictedLists);
        set => SetMemberValue(RoleRestrictedLists, value);
    }

    public IGroupPropertyOwnerData GroupPropertyOwners
    {
        get => (IGroupPropertyOwnerData) GetMemberValue(RoleGroupPropertyOwners);
        set => SetMemberValue(RoleGroupPropertyOwners, value);
    }
}
