using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Engine.MetaModel.Common;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Links;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Runtime;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects;
using Welletec.Polynom.Wrapper.Engine.Interfaces;
using Welletec.Polynom.Wrapper.Engine;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Queries;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects.Slim;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects.Requests;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Calculations;
using Welletec.Polynom.Wrapper.Engine.Security;
using Welletec.Polynom.Wrapper.Engine.ClassIds;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Link object between a concept and a structure security storable.
    /// IConcept.EnsureRoleStructureSecurity and
    /// IStructureSecurityStorable.EnsureRoleSecurityConcept both return this type.
    /// </summary>
    public interface IStructureConceptSecurity : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie, IInNeedToCompleteCreate
    {
        IStructureConceptSecurityData Data { get; }

        IModelCollection<IStructureConceptRight> Rights { get; }

        /// <summary>
        /// This read-only Concept sits next to the settable SecurityConcept. Both are IConcept, so
        /// pick the right one when matching.
        /// </summary>
        IConcept Concept { get; }

        /// <summary>
        /// Rights is the view collection and RightsStorable the persisted one. AddRight returns the
        /// persisted type.
        /// </summary>
        IModelCollection<IStructureConceptRightStorable> RightsStorable { get; }

        IConcept SecurityConcept { get; set; }

        IStructureSecurityStorable StructureSecurityStorable { get; set; }

        IStructureSecurity StructureSecurity { get; }

        /// <summary>
        /// Takes a structure right, while ChangedRight takes a concept right. The two report
        /// changes from different sources.
        /// </summary>
        void StructureRightChanged(IStructureRightStorable right);

        void ConceptOnPropertySourcesChanged();

        void ChangedRight(IStructureConceptRightStorable structureConceptRightStorable);

        IStructureConceptRightStorable AddRight(ISecurityAccessSubject subject);

        void RemoveRight(ISecurityAccessSubject subject);
    }
}
