/*
 * Describes a catalog structure item that carries its own security. It exposes its data, its
 * nearest parent item with security, a collection of parent items and its securitable children. It
 * also gives access to its IStructureSecurity, the storable behind it, and the reference of the
 * item.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureItemWithSecurity : IAbleToHaveId, IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie
    {
        IStructureItemWithSecurityData Data { get; }

        IModelCollection<IStructureItemWithSecurity> AllParentItems { get; }

        IModelCollection<IStructureItemWithSecurity> ChildrenSecuritableStructureItems { get; }

        IStructureItemWithSecurity ParentStructureItemWithSecurity { get; }

        IStructureSecurity Security { get; }

        IStructureSecurityStorable StructureSecurityStorable { get; }

        IReference StructureItemReference { get; }

        /// <summary>
        /// A member name given as a string; the child items themselves come from
        /// ChildrenSecuritableStructureItems.
        /// </summary>
        string ChildSecuritableElementsMemberName { get; }
    }
}
