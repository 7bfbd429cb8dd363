/*
 * Describes the security settings of a reference: a model collection of rights, the reference they
 * belong to, a flag about the current user, and the structure securities of child catalogs.
 * AddRight takes a role and returns the new IReferenceRight, while RemoveRight is keyed by an
 * access subject. Applying the standard-reference default rights and recalculating rights across
 * the whole hierarchy are separate calls.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IReferenceSecurity : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie
    {
        IReferenceSecurityData Data { get; }

        IModelCollection<IReferenceRight> Rights { get; }

        IReference Reference { get; set; }

        bool CurrentUserCanEditReferenceStructure { get; }

        /// <summary>
        /// Child catalog securities come as a plain enumerable, unlike Rights, which is an
        /// IModelCollection.
        /// </summary>
        System.Collections.Generic.IEnumerable<IStructureSecurity> ChildrenCatalogSecurities { get; }

        void ApplyStandardReferenceDefaultRights();

        /// <summary>
        /// Returns the IReferenceRight it adds, so the entry can be reached right after creation.
        /// </summary>
        IReferenceRight AddRight(Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole role);

        void RemoveRight(Welletec.Polynom.Wrapper.Security.Extensions.Model.ISecurityAccessSubject subject);

        void RecalculateAllRightsWholeHierarchy();
    }
}
