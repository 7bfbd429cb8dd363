/*
 * Exposes a structure security whose rights are group rights. Each stored right is turned into a
 * group right through the catalogization registry. Rights is a calculated collection that casts
 * the base rights to IGroupRight and recomputes whenever the base Rights collection publishes a
 * change. The calculated member is held only through a weak reference and rebuilt on demand.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

public class GroupSecurity : StructureSecurity, IGroupSecurity
{
    #region Members

    private WeakReference<ICalculatedCollectionMember<IGroupRight>>? _rightsCalculator;

    #endregion

    public GroupSecurity(IPropertiesModelRegistry registry, IAccessControlManager accessControlManager, ISubscriptionsManager subscriptionsManager)
        : base(registry, accessControlManager, subscriptionsManager, "GroupSecurity")
    {
    }

    protected override IStructureRight CreateStructureRight(IStructureRightStorable storableRight)
    {
        return Registry.CatalogizationPackageRegistry.CreateGroupRight(this, storableRight);
    }

    #region GroupSecurity

    new public IModelCollection<IGroupRight> Rights
        => Registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember(ref _rightsCalculator, this, GetRights, GetRightsPublishers, nameof(Rights)).Collection;

    private IEnumerable<IGroupRight> GetRights()
    {
        // The cast throws at enumeration if any base right is not an IGroupRight;
        // CreateStructureRight above is what makes them group rights.
        return base.Rights.Cast<IGroupRight>();
    }

    private IPublisher GetRightsPublishers()
    {
        return base.Rights;
    }

    #endregion

}
