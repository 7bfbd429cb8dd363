using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// Link between a user's restricted-list options and a restricted list role: the role's list is switched on for that
/// user. Member order: 0 the options end, 1 the list role end.
/// </summary>
public class AdditionalUserOptionsRestrictedListRolesData : CoreObject, IAdditionalUserOptionsRestrictedListRolesData
{
    protected AdditionalUserOptionsRestrictedListRolesData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Normal)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public static IRunTimeClass RunTimeClass() =>
        (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(AdditionalUserOptionsRestrictedListRolesData));

    public static IRunTimeRole RoleAdditionalUserOptions => (IRunTimeRole) RunTimeClass().AllMembers[0];

    public static IRunTimeRole RoleRestrictedListRoles => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public IRestrictedListUserOptionsData AdditionalUserOptions
    {
        get => (IRestrictedListUserOptionsData) GetMemberValue(RoleAdditionalUserOptions);
        set => SetMemberValue(RoleAdditionalUserOptions, value);
    }

    public IRestrictedListRoleData RestrictedListRoles
    {
        get => (IRestrictedListRoleData) GetMemberValue(RoleRestrictedListRoles);
        set => SetMemberValue(RoleRestrictedListRoles, value);
    }
}
