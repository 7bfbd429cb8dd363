/*
 * Builds the concept, contract, document, formula, link and serial-number model objects for the
 * tickets factory, along with the behaviors that attach to their owners. The methods follow three
 * shapes. Some forward unchanged to _commonModelFactory. Behavior methods build a new wrapper
 * around the passed owner on each call. Data-backed methods hand the data and a constructor lambda
 * to Ensure, so construction happens only if Ensure invokes that lambda, and Ensure decides
 * whether a new object is built for the given data. All objects built here share the factory's
 * _propertiesModelRegistry, and most also share its _subscriptionsManager.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    public partial class TicketsModelFactory : ITicketsModelFactory
    {
        /// <inheritdoc/>
        public ISerialNumberOwnerBehavior CreateSerialNumberOwnerBehavior(ISerialNumberOwner owner)
        {
            // Built directly rather than through Ensure, so each call returns a new behavior
            // instance bound to this owner. The owner is not used to look up an earlier instance.
            return new SerialNumberOwnerBehavior(owner, _propertiesModelRegistry);
        }

        /// <inheritdoc/>
        public ILocateableApiObjectBehavior CreateLocateableApiObjectBehavior(ILocateableApiObject locateableApiObject)
        {
            // Forwarded to the common factory. The tickets factory adds no dependencies of its own
            // for locatable objects.
            return _commonModelFactory.CreateLocateableApiObjectBehavior(locateableApiObject);
        }

        /// <inheritdoc/>
        public IAbsoluteCodeableApiObjectBehavior CreateAbleToHaveAbsoluteCodeBehavior()
        {
            // Takes no argument, so this call does not tie the returned behavior to any particular
            // object.
            return _commonModelFactory.CreateAbleToHaveAbsoluteCodeBehavior();
        }

        /// <inheritdoc/>
        public ISerialNumbers CreateSerialNumbers(ISerialNumbersData data)
        {
            // Unlike the other data-backed objects here, serial numbers receive only the common
            // part of the properties registry, reached through its CommonModelRegistry property,
            // together with the subscriptions manager.
            return Ensure(data, () => new SerialNumbers(data, _propertiesModelRegistry.CommonModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IPersistentSubscription CreatePersistentSubscription(IPersistentSubscriptionData data)
        {
            // Persistent subscriptions, numerators, string attributes, code behaviors and
            // publisher or attribute-owner behaviors all come from the common factory, so any
            // change to how they are built belongs there and not in this class.
            return _commonModelFactory.CreatePersistentSubscription(data);
        }

        /// <inheritdoc/>
        public INumerator CreateNumerator(INumeratorData data)
        {
            return _commonModelFactory.CreateNumerator(data);
        }

        /// <inheritdoc/>
        public IStringAttribute CreateStringAttribute(IStringAttributeData data)
        {
            return _commonModelFactory.CreateStringAttribute(data);
        }

        /// <inheritdoc/>
        public IPersistentPublisherBehavior CreatePersistentPublisherBehavior(IPersistentPublisher publisher)
        {
            // Pure delegation: the publisher is passed through as given, and no tickets-specific
            // registry or manager is added.
            return _commonModelFactory.CreatePersistentPublisherBehavior(publisher);
        }

        /// <inheritdoc/>
        public IStringAttributeOwnerBehavior CreateStringAttributeOwnerBehavior(IStringAttributeOwner owner)
        {
            return _commonModelFactory.CreateStringAttributeOwnerBehavior(owner);
        }

        /// <inheritdoc/>
        public ICodeableApiObjectBehavior CreateAbleToHaveCodeBehavior(ICodeableApiObject codeableApiObject)
        {
            return _commonModelFactory.CreateAbleToHaveCodeBehavior(codeableApiObject);
        }

        /// <inheritdoc/>
        public IConceptAppointerBehavior CreateConceptAppointerBehavior(IConceptAppointer conceptAppointer)
        {
            // The appointer behavior needs the registry but no subscriptions manager, and it is
            // created fresh on every call.
            return new ConceptAppointerBehavior(conceptAppointer, _propertiesModelRegistry);
        }

        /// <inheritdoc/>
        public IContractBehavior CreateContractBehavior(IContractInner contract)
        {
            // The argument order is contract, subscriptions manager, then registry. The
            // data-backed constructors below pass the registry before the subscriptions manager,
            // so keep each call matched to its constructor when editing.
            return new ContractBehavior(contract, _subscriptionsManager, _propertiesModelRegistry);
        }

        /// <inheritdoc/>
        public IConceptClonedImpl CreateConceptClonedImpl(IConceptClonedImplData data)
        {
            // The lambda captures data and the factory fields. If Ensure never calls it, no
            // ConceptClonedImpl is constructed and the constructor's side effects do not run.
            return Ensure(data, () => new ConceptClonedImpl(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IConceptPropertySource CreateConceptPropertySource(IConceptPropertySourceData data)
        {
            return Ensure(data, () => new ConceptPropertySource(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IConceptManager CreateConceptManager(IConceptManagerData data)
        {
            // Same Ensure pattern: data first, then the registry, then the subscriptions manager.
            return Ensure(data, () => new ConceptManager(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IConceptToConcept CreateConceptToConcept(IConceptToConceptData data)
        {
            return Ensure(data, () => new ConceptToConcept(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public INestedContractPropertySourceWrapper CreateNestedContractPropertySourceWrapper(INestedContractPropertySourceWrapperData data)
        {
            return Ensure(data, () => new NestedContractPropertySourceWrapper(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IContractRealization CreateContractRealization(IContractRealizationData data)
        {
            return Ensure(data, () => new ContractRealization(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IConcept CreateConcept(IConceptData data)
        {
            // Same shape as the other concept types. Only the constructed type differs, so a new
            // concept type can copy this line.
            return Ensure(data, () => new Concept(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IAppointedConcept CreateAppointedConcept(IAppointedConceptData data)
        {
            return Ensure(data, () => new AppointedConcept(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IOverlappedAppointedConcept CreateOverlappedAppointedConcept(IOverlappedAppointedConceptData data)
        {
            return Ensure(data, () => new OverlappedAppointedConcept(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IDefinitionsSecurity CreateDefinitionsSecurity(IDefinitionsSecurityData data)
        {
            // The only constructor in this file that also receives _accessControlManager, in
            // addition to the registry and the subscriptions manager.
            return Ensure(data, () => new DefinitionsSecurity(data, _propertiesModelRegistry, _subscriptionsManager, _accessControlManager));
        }

        /// <inheritdoc/>
        public IDefinitionRight CreateDefinitionRight(IDefinitionRightData data)
        {
            return Ensure(data, () => new DefinitionRight(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IDocumentCatalog CreateDocumentCatalog(IDocumentCatalogData data)
        {
            return Ensure(data, () => new DocumentCatalog(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IFilesOwnerBehavior CreateFilesOwnerBehavior(IFilesOwner filesOwner)
        {
            // Like the other behavior methods, built without Ensure from just the owner and the
            // registry.
            return new FilesOwnerBehavior(filesOwner, _propertiesModelRegistry);
        }

        /// <inheritdoc/>
        public IFile CreateFile(IFileData data)
        {
            // The type is fully qualified so that the name File resolves to the Documents model
            // class and not to another type named File that is visible in this scope.
            return Ensure(data, () => new Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.File(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IInnerFile CreateInnerFile(IInnerFileData data)
        {
            return Ensure(data, () => new InnerFile(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IOwnedDocument CreateOwnerDocuments(IOwnedDocumentData data)
        {
            // Despite the plural in the method name, one OwnedDocument is built from the given
            // data.
            return Ensure(data, () => new OwnedDocument(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IDocument CreateDocument(IDocumentData data)
        {
            return Ensure(data, () => new Document(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IDocumentGroup CreateDocumentCatalogNode(IDocumentGroupData data)
        {
            // A catalog-node request for documents is answered with a DocumentGroup. The formula
            // and link-definition node methods below pair their names and types the same way.
            return Ensure(data, () => new DocumentGroup(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IFormulaAppointerBehavior CreateFormulaAppointerBehavior(IFormulaAppointer formulaAppointer)
        {
            // Takes only the appointer, with no registry and no subscriptions manager, so this
            // behavior cannot reach the shared model state through the factory.
            return new FormulaAppointerBehavior(formulaAppointer);
        }

        /// <inheritdoc/>
        public IFormulaCatalog CreateFormulaCatalog(IFormulaCatalogData data)
        {
            return Ensure(data, () => new FormulaCatalog(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IFormulaParameter CreateFormulaParameter(IFormulaParameterData data)
        {
            return Ensure(data, () => new FormulaParameter(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IFormula CreateFormula(IFormulaData data)
        {
            return Ensure(data, () => new Formula(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IFormulaGroup CreateFormulaCatalogNode(IFormulaGroupData data)
        {
            // The formula catalog node is built as a FormulaGroup, through the same Ensure
            // pattern.
            return Ensure(data, () => new FormulaGroup(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IAppointedFormula CreateAppointedFormula(IAppointedFormulaData data)
        {
            return Ensure(data, () => new AppointedFormula(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public ILinkedPropertyInfo CreateLinkedPropertyInfo()
        {
            // There is no data argument and no Ensure call, so each call builds a new
            // LinkedPropertyInfo. _getCheckLinkScopesFunc is invoked at that moment, so the
            // instance receives the value the delegate returns at creation time, not a value fixed
            // when the factory was set up.
            return new LinkedPropertyInfo(_propertiesModelRegistry, _subscriptionsManager, _getCheckLinkScopesFunc.Invoke());
        }

        /// <inheritdoc/>
        public IOwnerFormula CreateOwnerFormula(IOwnerFormulaData data)
        {
            return Ensure(data, () => new OwnerFormula(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IEvaluationPropertyInfo CreateEvaluationInfo()
        {
            // Like CreateLinkedPropertyInfo, this takes no data and always constructs a new
            // instance, but it needs no link-scope value.
            return new EvaluationPropertyInfo(_propertiesModelRegistry, _subscriptionsManager);
        }

        /// <inheritdoc/>
        public ILink CreateLink(ILinkData data)
        {
            return Ensure(data, () => new Link(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public ILinkDefCatalog CreateLinkDefinitionCatalog(ILinkDefCatalogData data)
        {
            return Ensure(data, () => new LinkDefCatalog(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public IJoinPointsCount CreateJoinPointsCount(IJoinPointsCountData data)
        {
            // This constructor takes the subscriptions manager before the registry, unlike the
            // neighbouring link types, so the argument order must follow JoinPointsCount's own
            // signature.
            return Ensure(data, () => new JoinPointsCount(data, _subscriptionsManager, _propertiesModelRegistry));
        }

        /// <inheritdoc/>
        public ILinkableBehavior CreateLinkableBehavior(ILinkable linkable)
        {
            // A new behavior for each linkable, built without Ensure and given only the registry.
            return new LinkableBehavior(linkable, _propertiesModelRegistry);
        }

        /// <inheritdoc/>
        public ILinkDefinition CreateLinkDefinition(ILinkDefinitionData data)
        {
            return Ensure(data, () => new LinkDefinition(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public ILinkDefGroup CreateLinkDefinitionCatalogNode(ILinkDefGroupData data)
        {
            // The link-definition catalog node is built as a LinkDefGroup from the group data.
            return Ensure(data, () => new LinkDefGroup(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public ILinkDefinitionEnd CreateLinkDefinitionEnd(ILinkDefinitionEndData data)
        {
            return Ensure(data, () => new LinkDefinitionEnd(data, _propertiesModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc/>
        public ILinkInstance CreateLinkInstance(ILinkInstanceData data)
        {
            // The last of the link types, using the same Ensure pattern with data, registry and
            // subscriptions manager in that order.
            return Ensure(data, () => new LinkInstance(data, _propertiesModelRegistry, _subscriptionsManager));
        }
    }
}
