using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Internal.EventLog;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// The in-process API of one session, over the session's wrapper registries: the static API
    /// objects (session objects, security manager, full-text index) and the event loggers that
    /// write to the session's event log space.
    /// </summary>
    internal sealed class FullMdmRegistry : IFullMdmRegistry
    {
        private readonly IEventLogRecordsModelRegistry _eventLogRecordsModelRegistryLogWriter;
        private EventLoggersSource? _eventLoggersSource;

        public FullMdmRegistry(IObjectSpace objectSpace, IObjectSpace eventLogRecordsObjectSpace, ITicketsModelRegistry ticketsModelRegistry,
            IEventLogRecordsModelRegistry eventLogRecordsModelRegistry, IEventLogRecordsModelRegistry eventLogRecordsModelRegistryLogWriter,
            IObjectIdMapper objectIdMapper, IOperationManager operationManager, IClientModeControl clientModeControl)
        {
            ObjectSpace = objectSpace;
            EventLogRecordsObjectSpace = eventLogRecordsObjectSpace;
            TicketsModelRegistry = ticketsModelRegistry;
            EventLogRecordsModelRegistry = eventLogRecordsModelRegistry;
            _eventLogRecordsModelRegistryLogWriter = eventLogRecordsModelRegistryLogWriter;
            ObjectIdMapper = objectIdMapper;
            OperationManager = operationManager;
            ClientModeControl = clientModeControl;
        }

        public IObjectSpace ObjectSpace { get; }

        public IObjectSpace EventLogRecordsObjectSpace { get; }

        public ITicketsModelRegistry TicketsModelRegistry { get; }

        public IPropertiesModelRegistry PropertiesModelRegistry => TicketsModelRegistry.PropertiesModelRegistry;

        public IEventLogRecordsModelRegistry EventLogRecordsModelRegistry { get; }

        public IObjectIdMapper ObjectIdMapper { get; }

        public IOperationManager OperationManager { get; }

        public IClientModeControl ClientModeControl { get; }

        public TransactionManager? TransactionManager { get; private set; }

        public IFullMdmFactory? Factory { get; private set; }

        public CultureInfo CurrentCultureInfo { get; set; } = CultureInfo.CurrentCulture;

        /// <summary>
        /// Made on first use: the loggers read the own concept of the properties registry.
        /// </summary>
        public EventLoggersSource EventLoggersSource =>
            _eventLoggersSource ??= new EventLoggersSource(_eventLogRecordsModelRegistryLogWriter, PropertiesModelRegistry);

        /// <summary>
        /// Runs the deletion of a wrapper object through the event logger of its kind (references, catalogs,
        /// groups, elements, document groups, documents, restricted lists and measure entities);
        /// other objects are deleted without a record.
        /// </summary>
        public void LogDeleting(object wrapper, Action delete)
        {
            var loggers = EventLoggersSource;
            switch (wrapper)
            {
                case Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference:
                    loggers.ReferenceLogger.LogDeleting(delete, reference);
                    break;
                case Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog catalog:
                    loggers.CatalogLogger.LogDeleting(delete, catalog);
                    break;
                case Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup group:
                    loggers.GroupLogger.LogDeleting(delete, group);
                    break;
                case Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement element:
                    loggers.ElementLogger.LogDeleting(delete, element);
                    break;
                case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentGroup documentGroup:
                    loggers.DocumentGroupLogger.LogDeleting(delete, documentGroup);
                    break;
                case Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument document:
                    loggers.DocumentLogger.LogDeleting(delete, document);
                    break;
                case Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.IRestrictedList restrictedList:
                    loggers.RestrictedListLogger.LogDeleting(delete, restrictedList);
                    break;
                case Welletec.Polynom.Wrapper.Measurements.Extensions.Model.IMeasureEntity measureEntity:
                    loggers.MeasureEntityLogger.LogDeleting(delete, measureEntity);
                    break;
                default:
                    delete();
                    break;
            }
        }

        public ISessionObjects SessionObjects { get; private set; } = null!;

        public ISecurityManager SecurityManager { get; private set; } = null!;

        public IFullTextIndex FullTextIndex { get; private set; } = null!;

        public void SetTransactionManager(TransactionManager transactionManager)
        {
            TransactionManager = transactionManager;
        }

        /// <summary>
        /// Takes the session's factory and session objects and makes the other static API
        /// objects with that factory.
        /// </summary>
        public void Register(IFullMdmFactory factory, ISessionObjects sessionObjects)
        {
            Factory = factory;
            SessionObjects = sessionObjects;
            SecurityManager = (ISecurityManager)((FullMdmFactory)factory).Create(PropertiesModelRegistry.SecurityModelRegistry.SecurityManager, typeof(ISecurityManager));
            FullTextIndex = (IFullTextIndex)((FullMdmFactory)factory).Create(new FullTextIndexSource(this), typeof(IFullTextIndex));
        }

        /// <summary>
        /// The wrapper object an API identifier was given out for (the event log's sessions, groups and
        /// records from the event log's registry); null when it is unknown or gone.
        /// </summary>
        public IModelObject? GetModelObject(ApiObjectIdentifier identifier)
        {
            var coreIdentifier = ObjectIdMapper.ToCoreIdentifier(identifier);
            // A kind the engine has no class of (such as the client's own licences) is unknown here.
            return coreIdentifier.IsEmpty || Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(coreIdentifier.TypeId) == null ? null
                : PropertiesModelRegistry.GetObjects(new[] { coreIdentifier }).FirstOrDefault()
                ?? EventLogRecordsModelRegistry.GetObjects(new[] { coreIdentifier }).FirstOrDefault();
        }
    }

    /// <summary>
    /// What the session's objects API reads: the catalogs and collections of the wrapper
    /// registries and the objects by identifier.
    /// </summary>
    internal sealed partial class SessionObjectsSource
    {
        private readonly FullMdmRegistry _registry;

        public SessionObjectsSource(FullMdmRegistry registry)
        {
            _registry = registry;
        }

        private IPropertiesModelRegistry Registry => _registry.PropertiesModelRegistry;

        public object PropDefCatalog => Registry.PropertyDefinitionsPackageRegistry.AllPropDefsCatalog;

        public object LinkDefCatalog => Registry.LinksPackageRegistry.LinkDefCatalog;

        public object FormulaCatalog => Registry.FormulasPackageRegistry.FormulaCatalog;

        public object AllConcepts => Registry.ConceptsPackageRegistry.AllConcepts;

        public object RootConcepts => Registry.ConceptsPackageRegistry.ConceptManager.RootConcepts;

        public object AllPropertyDefinitions => Registry.PropertyDefinitionsPackageRegistry.AllPropertyDefinitions;

        public object AllLinkDefinitions => Registry.LinksPackageRegistry.AllLinkDefinitions;

        public object AllMeasureEntities => Registry.MeasurementsModelRegistry.AllMeasureEntities;

        public object AllReferences => Registry.StandardReferencesPackageRegistry.AllStandardReferencesCollection;

        public object? Get(ApiObjectIdentifier objectIdentifier) => _registry.GetModelObject(objectIdentifier);

        /// <summary>
        /// The object of the identifier among every kind of object that has one.
        /// </summary>
        public object? Get<T>(Guid objectId) =>
            Registry.GetAbleToHaveIdObject(objectId, Welletec.Polynom.Wrapper.Common.IAbleToHaveIdDataProxy.RunTimeInterface().Implementors);

        /// <summary>
        /// The object of the code in the registry of the asked kind (the API interface the server closes T on);
        /// null for another kind of object or a kind without codes.
        /// </summary>
        public object? GetByCode<T>(string code) => (typeof(T).Name switch
        {
            var name when name.EndsWith("PropertyDefinition", StringComparison.Ordinal) => Registry.PropertyDefinitionsPackageRegistry.GetPropertyDefinitionByCode(code),
            "ILinkDefinition" => Registry.LinksPackageRegistry.GetLinkDefinitionByCode(code),
            "ILinkDefinitionEnd" => Registry.LinksPackageRegistry.GetLinkDefinitionEndByCode(code),
            "IConcept" => Registry.ConceptsPackageRegistry.GetConceptByCode(code),
            "IFormula" => Registry.FormulasPackageRegistry.GetFormulaByCode(code),
            "IMeasureEntity" => Registry.MeasurementsModelRegistry.GetMeasureEntityByCode(code),
            "IMeasureUnit" => Registry.MeasurementsModelRegistry.GetMeasureUnitByCode(code),
            "IRestrictedList" => Registry.RestrictedListPackageRegistry.GetRestrictedListByCode(code),
            _ => (object?)null
        }) is { } found && Base.ApiTypes.GetApiInterface(found.GetType(), typeof(T)) != null ? found : null;

        /// <summary>
        /// The owners of the property values the text is found in, from the full-text index the session
        /// loaded (LoadFullTextIndexAsync); none before it is loaded.
        /// </summary>
        public object Search(string searchText) =>
            (_registry.OperationManager as ObjectManager)?.SearchEngineImpl is { } searchEngine
                ? searchEngine.GetFullTextSearchScope(searchText)
                : new FullTextSearchScope(Registry, Array.Empty<KeyValuePair<Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier>>());

        public object CreateReference(string name, int? iconCode, Guid? id, ObjectStorageType storageType, Guid? documentCatalogId, Guid? viewpointCatalogId)
        {
            var references = Registry.StandardReferencesPackageRegistry;
            var reference = _registry.EventLoggersSource.ReferenceLogger.LogCreating(() => id is { } guid ? references.CreateReference(guid, name) : references.CreateReference(name));
            if (iconCode.HasValue)
                reference.IconCode = iconCode.Value;
            if (documentCatalogId is { } documentCatalog)
                reference.CreateDocumentCatalog(documentCatalog);
            if (viewpointCatalogId is { } viewpointCatalog)
                reference.CreateViewpointCatalog(viewpointCatalog);
            return reference;
        }

        public IReadOnlyList<object> GetObjects(IEnumerable<ApiObjectIdentifier> objectIdentifiers) =>
            objectIdentifiers.Select(_registry.GetModelObject).Where(o => o != null).Cast<object>().ToList();

        public object StartTransaction() => _registry.TransactionManager!.StartTransaction().Transaction;

        public object CreateConcept(string name, string? code, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept? superConcept,
            string? description, Guid? id, ObjectStorageType storageType)
        {
            var concepts = Registry.ConceptsPackageRegistry;
            var concept = _registry.EventLoggersSource.ConceptLogger.LogCreating(() => superConcept == null ? concepts.CreateRootConcept(name)
                : id is { } guid ? concepts.CreateConcept(superConcept, guid, name, code) : concepts.CreateConcept(superConcept, name, code));
            if (superConcept == null && code != null)
                concept.Code = code;
            if (description != null)
                concept.Description = description;
            return concept;
        }
    }

    /// <summary>
    /// What the session API reads: the session's static API objects and its mode.
    /// </summary>
    internal sealed class SessionSource
    {
        private readonly FullMdmRegistry _registry;

        public SessionSource(FullMdmRegistry registry, Guid sessionId)
        {
            _registry = registry;
            SessionHash = sessionId;
        }

        public Guid SessionHash { get; }

        /// <summary>
        /// A session is known by its session identifier.
        /// </summary>
        public Guid Id => SessionHash;

        public ClientType ClientType { get; set; }

        public ISessionObjects Objects => _registry.SessionObjects;

        /// <summary>
        /// The server's own load of the full-text index, run when the client starts the operation.
        /// </summary>
        public object LoadFullTextIndexAsync() =>
            new Welletec.Polynom.Api.Service.Implementations.Operations.LoadFullTextIndexAsyncOperationImpl((ObjectManager)_registry.OperationManager);

        public ISecurityManager SecurityManager => _registry.SecurityManager;

        public IFullTextIndex FullTextIndex => _registry.FullTextIndex;

        /// <summary>
        /// The storage's own options object (version, creation date, settings).
        /// </summary>
        public object Storage => _registry.PropertiesModelRegistry.StorageModelRegistry.StorageOptions;

        public bool IsActive => _registry.PropertiesModelRegistry.IsActive;

        public bool IsExclusive
        {
            get => _registry.PropertiesModelRegistry.IsExclusiveMode;
            set
            {
                if (value == IsExclusive)
                    return;
                if (value)
                    _registry.ObjectSpace.BeginExclusiveMode();
                else
                    _registry.ObjectSpace.EndExclusiveMode();
            }
        }

        public string Language
        {
            get => _registry.CurrentCultureInfo.Name;
            set => _registry.CurrentCultureInfo = CultureInfo.GetCultureInfo(value);
        }
    }

    /// <summary>
    /// The full-text index of the session's storage: the full-text manager the session's load
    /// (LoadFullTextIndexAsync) built.
    /// </summary>
    internal sealed class FullTextIndexSource
    {
        private readonly FullMdmRegistry _registry;

        public FullTextIndexSource(FullMdmRegistry registry)
        {
            _registry = registry;
        }

        private FullTextManager? Manager => (_registry.OperationManager as ObjectManager)?.SearchEngineImpl?.FullTextManager;

        public bool CheckIsLoaded() => Manager is { Initialized: true, Busy: false };

        /// <summary>
        /// The owners of the property values the search text is found in, as the scope the client reads.
        /// </summary>
        public object Search(string searchText) =>
            Welletec.Polynom.Api.Service.ApiObjectExtensions.GetWrapper<SessionObjectsSource>(_registry.SessionObjects)!.Search(searchText);
    }
}
