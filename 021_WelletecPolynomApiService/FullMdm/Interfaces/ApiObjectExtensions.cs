using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.FullMdm.Base;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// What the server reads of an in-process API object beyond the API interface: its state in
    /// the engine's terms and the wrapper object it is built over.
    /// </summary>
    public static class ApiObjectExtensions
    {
        /// <summary>
        /// The wrapper object behind an in-process API object, as the given wrapper type; null for
        /// a null object or another kind of wrapper.
        /// </summary>
        internal static T? GetWrapper<T>(this object? apiObject) where T : class =>
            (apiObject as IWrapperHolder)?.Wrapper as T;

        internal static T GetWrapperValue<T>(this object apiObject, string name) => AsProxy(apiObject).GetWrapperValue<T>(name);

        internal static void SetWrapperValue(this object apiObject, string name, object? value) =>
            AsProxy(apiObject).SetWrapperValue(name, value);

        internal static T CallWrapper<T>(this object apiObject, string name, params object?[] args) =>
            AsProxy(apiObject).CallWrapper<T>(name, args);

        /// <summary>
        /// The wrappers' registry of the session the in-process API object belongs to.
        /// </summary>
        internal static Welletec.Polynom.Wrapper.Properties.Extensions.Model.IPropertiesModelRegistry GetRegistry(this object apiObject) =>
            AsProxy(apiObject).Factory.Registry.PropertiesModelRegistry;

        /// <summary>
        /// The event loggers of the session the in-process API object belongs to.
        /// </summary>
        internal static Welletec.Polynom.Api.Service.Internal.EventLog.EventLoggersSource GetEventLoggers(this object apiObject) =>
            AsProxy(apiObject).Factory.Registry.EventLoggersSource;

        /// <summary>
        /// The server's object manager of the session the in-process API object belongs to.
        /// </summary>
        internal static Welletec.Polynom.Api.Service.Internal.ObjectManager GetObjectManager(this object apiObject) =>
            (Welletec.Polynom.Api.Service.Internal.ObjectManager)AsProxy(apiObject).Factory.Registry.OperationManager;

        /// <summary>
        /// The reference a catalog or group of the in-process API object belongs to (the event records' reference).
        /// </summary>
        internal static Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference GetStructureItemReference(this object apiObject) =>
            apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureItemWithSecurity>()!.StructureItemReference;

        /// <summary>
        /// The session objects of the session the in-process API object belongs to, over the session's source.
        /// </summary>
        internal static Welletec.Polynom.Wrapper.FullMdm.Registries.SessionObjectsSource GetSessionObjectsSource(this object apiObject) =>
            AsProxy(apiObject).Factory.Registry.SessionObjects.GetWrapper<Welletec.Polynom.Wrapper.FullMdm.Registries.SessionObjectsSource>()!;

        /// <summary>
        /// The API object of the same session for a wrapper object.
        /// </summary>
        internal static T ToApiObject<T>(this object apiObject, object? wrapper) =>
            wrapper == null ? default! : (T)AsProxy(apiObject).Factory.Create(wrapper, typeof(T));

        /// <summary>
        /// A wrapper value (an object or a list of them) in the API's form of the given type.
        /// </summary>
        internal static T ToApiValue<T>(this object apiObject, object? value) =>
            (T)WrapperCalls.ToApi(AsProxy(apiObject).Factory, value, typeof(T))!;

        /// <summary>
        /// The protection check the server's session gives the wrappers' copy operations.
        /// </summary>
        internal static Welletec.Polynom.Wrapper.Common.Extensions.Model.ICheckProtectionCallback CheckProtectionCallback(this object apiObject) =>
            AsProxy(apiObject).Factory.CheckProtectionCallbackFunc();

        private static ApiObjectProxy AsProxy(object apiObject) =>
            apiObject as ApiObjectProxy ?? throw new NotSupportedException($"{apiObject?.GetType().Name ?? "null"} is not an in-process API object.");

        /// <summary>
        /// The wrapper's kind of property definition for an API property type: the kind of the same
        /// name (Null is None, Optic is Optical).
        /// </summary>
        public static Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType FromPropertyType(this Welletec.Polynom.Api.PropertyType type) => type switch
        {
            Welletec.Polynom.Api.PropertyType.Null => Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType.None,
            Welletec.Polynom.Api.PropertyType.Optic => Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType.Optical,
            _ => Enum.Parse<Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType>(type.ToString())
        };

        /// <summary>
        /// The wrapper's options for reading an owner's properties: the flags of the same names.
        /// </summary>
        public static Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions FromPropertyCollectionOptions(this Welletec.Polynom.Api.PropertyCollectionOptions options) =>
            Enum.Parse<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions>(options.ToString());

        /// <summary>
        /// The API's code of a wrapper comparison operation: the wrapper's and the API's codes
        /// are numbered alike for every property type.
        /// </summary>
        public static int GetApiCompareOperation(this int operation, object propertyType) => operation;

        /// <summary>
        /// The API's flags of wrapper comparison options, numbered alike as the operations are.
        /// </summary>
        public static int GetApiCompareOptions(this int options, object propertyType) => options;

        extension(Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseCatalog catalog)
        {
            /// <summary>
            /// The catalog's name, kept in its data (the event log names catalogs by it).
            /// </summary>
            public string Name => catalog.Data.Name;
        }

        extension(Welletec.Polynom.Api.IApiObject apiObject)
        {
            /// <summary>
            /// False once the wrapper object is deleted or detached.
            /// </summary>
            public bool IsAlive() => apiObject is not ApiObjectProxy proxy || proxy.IsAlive;

            public ObjectState ObjectState => apiObject is ApiObjectProxy proxy ? proxy.ObjectState : ObjectState.Current;

            /// <summary>
            /// The object whose events tell of the API object's changes: its wrapper object.
            /// </summary>
            public IPublisher? Publisher => apiObject.GetWrapper<IPublisher>();

            /// <summary>
            /// Marks the values derived from the wrapper object for recalculation.
            /// </summary>
            public void SignAllDerived() => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject>()?.SignAllDerived();
        }

        extension(Welletec.Polynom.Api.ICatalog apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog? WrapperCatalog => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog>();

            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope? WrapperLinkScope => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope>();
        }

        extension(Welletec.Polynom.Api.IComparingConditionDefinition apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComparingConditionDefinition? WrapperComparingConditionDefinition => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComparingConditionDefinition>();
        }

        extension(Welletec.Polynom.Api.IComparingConditionForPropValue apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComparingConditionForPropValue? WrapperComparingConditionForPropValue => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.IComparingConditionForPropValue>();
        }

        extension(Welletec.Polynom.Api.IConcept apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept? WrapperConcept => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept>();

            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope? WrapperLinkScope => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope>();
        }

        extension(Welletec.Polynom.Api.IConceptAppointer apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer? WrapperConceptAppointer => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer>();
        }

        extension(Welletec.Polynom.Api.ICondition apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope? WrapperCondition => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope>();
        }

        extension(Welletec.Polynom.Api.IContractPropertySource apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource? WrapperContractPropertySource => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource>();
        }

        extension(Welletec.Polynom.Api.IDocument apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument? WrapperDocument => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument>();
        }

        extension(Welletec.Polynom.Api.IDocumentCatalog apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog? WrapperDocumentCatalog => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog>();
        }

        extension(Welletec.Polynom.Api.IDocumentGroup apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentGroup? WrapperDocumentGroup => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentGroup>();
        }

        extension(Welletec.Polynom.Api.IElement apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement? WrapperElement => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement>();
        }

        extension(Welletec.Polynom.Api.IElementFactoryTable apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactoryTable? WrapperElementFactoryTable => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactoryTable>();
        }

        extension(Welletec.Polynom.Api.IElementFactoryTableRow apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactoryTableRow? WrapperElementFactoryTableRow => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactoryTableRow>();
        }

        extension(Welletec.Polynom.Api.IFavoritesCatalog apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IFavoritesCatalog? WrapperFavoritesCatalog => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IFavoritesCatalog>();
        }

        extension(Welletec.Polynom.Api.IFavoritesGroup apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IFavoritesGroup? WrapperFavoritesGroup => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IFavoritesGroup>();
        }

        extension(Welletec.Polynom.Api.IFile apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IFile? WrapperFile => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IFile>();
        }

        extension(Welletec.Polynom.Api.IGroup apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup? WrapperGroup => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup>();

            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope? WrapperLinkScope => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope>();
        }

        extension(Welletec.Polynom.Api.ILink apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink? WrapperLink => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink>();
        }

        extension(Welletec.Polynom.Api.ILinkInstance apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance? WrapperLinkInstance => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance>();
        }

        extension(Welletec.Polynom.Api.IMultiCatalogedItem apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiCatalogedItem? WrapperMultiCatalogedItem => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiCatalogedItem>();
        }

        extension(Welletec.Polynom.Api.IProperty apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty? WrapperProperty => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty>();
        }

        extension(Welletec.Polynom.Api.IPropertyDefinition apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition? WrapperPropertyDefinition => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition>();
        }

        extension(Welletec.Polynom.Api.IPropertyOwner apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner? WrapperPropertyOwner => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner>();
        }

        extension(Welletec.Polynom.Api.IPropertyOwnerScope apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope? WrapperPropertyOwnerScope => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope>();
        }

        extension(Welletec.Polynom.Api.IPropertyValue apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue? WrapperPropertyValue => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue>();
        }

        extension(Welletec.Polynom.Api.IReference apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference? WrapperReference => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference>();
        }

        extension(Welletec.Polynom.Api.ISearchConditionTargetQualifier apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.ISearchConditionTargetQualifier? WrapperSearchConditionTargetQualifier => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.ISearchConditionTargetQualifier>();
        }

        extension(Welletec.Polynom.Api.ISimpleCondition apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.ISimpleCondition? WrapperSimpleCondition => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.ISimpleCondition>();
        }

        extension(Welletec.Polynom.Api.ITable apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ITable? WrapperTable => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ITable>();
        }

        extension(Welletec.Polynom.Api.ITablePropertyRow apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyRow? WrapperTablePropertyRow => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyRow>();
        }

        extension(Welletec.Polynom.Api.ITablePropertyValue apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue? WrapperTablePropertyValue => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue>();
        }

        extension(Welletec.Polynom.Api.ITicket apiObject)
        {
            public Welletec.Polynom.Wrapper.Tickets.Extensions.Model.ITicket? WrapperTicket => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Tickets.Extensions.Model.ITicket>();
        }

        extension(Welletec.Polynom.Api.ITreeNode apiObject)
        {
            public Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView.TreeElement? WrapperTreeNode => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView.TreeElement>();
        }

        extension(Welletec.Polynom.Api.IViewpoint apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint? WrapperViewpoint => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpoint>();
        }

        extension(Welletec.Polynom.Api.IViewpointCatalog apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointCatalog? WrapperViewpointCatalog => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointCatalog>();
        }

        extension(Welletec.Polynom.Api.IViewpointFactoryTable apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpointFactoryTable? WrapperViewpointFactoryTable => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpointFactoryTable>();
        }

        extension(Welletec.Polynom.Api.IViewpointFactoryTableRow apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpointFactoryTableRow? WrapperViewpointFactoryTableRow => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpointFactoryTableRow>();
        }

        extension(Welletec.Polynom.Api.IViewpointGroup apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointGroup? WrapperViewpointGroup => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointGroup>();
        }

        extension(Welletec.Polynom.Api.IViewpointTableDefinition apiObject)
        {
            public Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpointTableDefinition? WrapperViewpointTableDefinition => apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IViewpointTableDefinition>();
        }

    }
}
