/*
 * Turns data objects for permissions, security, favorites, reference catalogs, viewpoints, element
 * factories, storage, configuration and user options into model objects, and also offers an id
 * lookup and a way to release held objects. Most creators pass their data and a construction
 * lambda to Ensure, so the constructor runs only if Ensure invokes it. The behavior, permission
 * item, security manager and restricted-list option creators skip Ensure and construct a new
 * object on every call. Each model gets the shared subscriptions manager and either the whole
 * properties registry or one of its sub-registries.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Permissions;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	public partial class TicketsModelFactory : ITicketsModelFactory
	{
		/// <summary>
		/// Because the Permission is built inside a lambda, nothing is constructed unless Ensure
		/// calls the delegate. This is the only constructor in this part that also gets the
		/// rich-text tools, and it receives the security sub-registry rather than the whole
		/// properties registry.
		/// </summary>
		public IPermission CreatePermission(IPermissionData data) 
		{
			return Ensure(data, () =>
				new Permission(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager, _rtfTools));
		}

		/// <summary>
		/// There is no data object and no Ensure here, so each call returns a distinct
		/// PermissionItem for the given permission and role. It also needs the subscribers factory
		/// and the object id generator from the common registry.
		/// </summary>
		public IPermissionItem CreatePermissionItem(IPermission permission, IRole role) 
		{
			return new PermissionItem(permission, role, _subscriptionsManager, _subscribersFactory,
				_propertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator);
		}

		/// <summary>
		/// The registry, access control manager and user-existence checker come from the caller,
		/// not from this factory's fields. Only the subscriptions manager is shared, so two calls
		/// give two independent managers.
		/// </summary>
		public ISecurityManager CreateSecurityManager(ISecurityModelRegistry registry, IAccessControlManager accessControlManager, IDomainUserExistsChecker domainUserExistsChecker)
		{
			return new SecurityManager(registry, accessControlManager, _subscriptionsManager, domainUserExistsChecker);
		}

		public IExternalAuthorization CreateExternalAuthorization(ExternalAuthorizationData data) 
		{
			return Ensure(data, () =>
				new ExternalAuthorization(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager));
		}

		public IFavoritesCatalog CreateFavoritesCatalog(IFavoritesCatalogData data)
		{
			return Ensure(data, () =>
				new FavoritesCatalog(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IFavoritesGroup CreateFavoritesGroup(IFavoritesGroupData data)
		{
			return Ensure(data, () =>
				new FavoritesGroup(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		/// <summary>
		/// Behavior objects from here to CreateStructureItemBehavior are built directly on each
		/// call, so two calls for the same item yield two instances. This one needs only the
		/// members factory from the common registry.
		/// </summary>
		public IAbleToBeFavoriteBehavior CreateAbleToBeFavtoriteBehavior(IAbleToBeFavorite ableToBeFavorite)
		{
			return new AbleToBeFavoriteBehavior(ableToBeFavorite, _propertiesModelRegistry.CommonModelRegistry.MembersFactory);
		}

		public IFavoritesStructureItemBehavior CreateFavoritesStructureItemBehavior(IFavoritesStructureItem item)
		{
			return new FavoritesStructureItemBehavior(item, _propertiesModelRegistry);
		}

		/// <summary>
		/// The reference entry is the only input. No registry or subscriptions manager is passed,
		/// unlike every other creator in this part.
		/// </summary>
		public IReferenceEntryBehavior CreateReferenceEntryBehavior(IReferenceEntry referenceEntry)
		{
			return new ReferenceEntryBehavior(referenceEntry);
		}

		public IStructureItemBehavior CreateStructureItemBehavior(IStructureItem structureItem)
		{
			return new StructureItemBehavior(structureItem, _propertiesModelRegistry);
		}

		public IAllStandardReferences CreateAllStandardReferences(IAllStandardReferencesData data)
		{
			return Ensure(data, () =>
				new AllStandardReferences(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		/// <summary>
		/// The method name says reference catalog but the model built is Catalog. Look for it by
		/// that type when tracing where catalogs come from.
		/// </summary>
		public ICatalog CreateReferenceCatalog(ICatalogData data)
		{
			return Ensure(data, () =>
				new Catalog(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IReferencesManager CreateReferencesManager(IReferencesManagerData data)
		{
			return Ensure(data, () =>
				new ReferencesManager(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IReferenceEntryItem CreateReferenceEntryItem(IReferenceEntryItemData data)
		{
			return Ensure(data, () =>
				new ReferenceEntryItem(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IElement CreateElement(IElementData data)
		{
			return Ensure(data, () =>
				new Element(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		/// <summary>
		/// Catalog nodes are Group models. The method name and the constructed type differ.
		/// </summary>
		public IGroup CreateReferenceCatalogNode(IGroupData data)
		{
			return Ensure(data, () =>
				new Group(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IReference CreateStandardReference(IReferenceData data)
		{
			return Ensure(data, () =>
				new Reference(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IDataPatch CreateDataPatch(IDataPatchData data)
		{
			return Ensure(data, () =>
				new DataPatch(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		/// <summary>
		/// Similar-character tables and sets (see CreateSimilarCharacters) get the storage
		/// sub-registry, not the whole properties registry.
		/// </summary>
		public ISimilarCharactersTable CreateSimilarCharactersTable(ISimilarCharactersTableData data)
		{
			return Ensure(data, () =>
				new SimilarCharactersTable(data, _propertiesModelRegistry.StorageModelRegistry, _subscriptionsManager));
		}

		/// <summary>
		/// This constructor takes the subscriptions manager before the security registry, while
		/// SslConfiguration below takes them in the reverse order. Keep each type's own order when
		/// editing these calls.
		/// </summary>
		public IRabbitMqConfiguration CreateRabbitMqConfiguration(IRabbitMqConfigurationData data) 
		{
			return Ensure(data, () =>
				new RabbitMqConfiguration(data, _subscriptionsManager, _propertiesModelRegistry.SecurityModelRegistry));
		}

		public ISslConfiguration CreateSslConfiguration(ISslConfigurationData data)
		{
			return Ensure(data, () =>
				new SslConfiguration(data, _propertiesModelRegistry.SecurityModelRegistry, _subscriptionsManager));
		}

		public ISimilarCharacters CreateSimilarCharacters(ISimilarCharactersData data)
		{
			return Ensure(data, () =>
				new SimilarCharacters(data, _propertiesModelRegistry.StorageModelRegistry, _subscriptionsManager));
		}

		/// <summary>
		/// The type name is fully qualified because the Welletec.Polynom.Wrapper.Storage namespace
		/// is also imported, which would make a bare Storage ambiguous. This is the only
		/// constructor here that also receives the access control manager.
		/// </summary>
		public IStorage CreateOptions(IStorageData data)
		{
			// The access control manager passed here is this factory's field, while
			// CreateSecurityManager uses whatever its caller supplies. The two are not necessarily
			// the same instance.
			return Ensure(data, () =>
				new Storage.Extensions.Model.Storage(data, _propertiesModelRegistry.StorageModelRegistry, _accessControlManager, _subscriptionsManager));
		}

		public IViewpointItem CreateViewpointItem(IViewpointItemData data)
		{
			return Ensure(data, () =>
				new ViewpointItem(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IViewpoint CreateViewpoint(IViewpointData data)
		{
			return Ensure(data, () =>
				new Viewpoint(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IViewpointGroup CreateViewpointCatalogNode(IViewpointGroupData data)
		{
			return Ensure(data, () =>
				new ViewpointGroup(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		public IViewpointCatalog CreateViewpointCatalog(IViewpointCatalogData data)
		{
			return Ensure(data, () =>
				new ViewpointCatalog(data, _propertiesModelRegistry, _subscriptionsManager));
		}

		/// <summary>
		/// The element factory and viewpoint table creators from here on pass the subscriptions
		/// manager before the registry. That is the reverse of the catalog and viewpoint creators
		/// above, so arguments must follow each constructor's order.
		/// </summary>
		public IElementFactory CreateElementFactory(IElementFactoryData data)
		{
			return Ensure(data, () =>
				new ElementFactory(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		public IElementFactoryTable CreateElementFactoryTable(IElementFactoryTableData data)
		{
			return Ensure(data, () =>
				new ElementFactoryTable(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		public IElementFactoryTableRow CreateElementFactoryTableRow(IElementFactoryTableRowData data)
		{
			return Ensure(data, () =>
				new ElementFactoryTableRow(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		public IViewpointTableDefinition CreateViewpointTableDefinition(IViewpointTableDefinitionData data)
		{
			return Ensure(data, () =>
				new ViewpointTableDefinition(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		/// <summary>
		/// The 2d and 3d tables share the return type IViewpointFactoryTable. Only the data
		/// interface passed in decides which concrete table is built.
		/// </summary>
		public IViewpointFactoryTable CreateViewpoint2dFactoryTable(IViewpoint2dFactoryTableData data)
		{
			return Ensure(data, () =>
				new Viewpoint2dFactoryTable(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		public IViewpointFactoryTable CreateViewpoint3dFactoryTable(IViewpoint3dFactoryTableData data)
		{
			return Ensure(data, () =>
				new Viewpoint3dFactoryTable(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		public IViewpointFactoryTableRow CreateViewpointFactoryTableRow(IViewpointFactoryTableRowData data)
		{
			return Ensure(data, () =>
				new ViewpointFactoryTableRow(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		/// <summary>
		/// Reports whether an id is known without creating anything. As with TryGetValue, the
		/// identifier holds its default when the method returns false.
		/// </summary>
		public bool TryGetAbleToHaveId(Guid id, out CoreObjectIdentifier identifier)
		{
			// The dictionary itself is the lock object, so any code that adds or removes entries
			// has to lock the same instance for the lookup to see a consistent state.
			lock (_objectsByIds)
				return _objectsByIds.TryGetValue(id, out identifier);
		}

		public void FreeObjects()
		{
			// The hard references held by this factory's cache are cleared first. Then the common
			// model factory is told to free its own objects, so both layers release together.
			_cache.ClearHardReferences();
			_commonModelFactory.FreeObjects();
		}

		public IRestrictedListUserOptions CreateRestrictedListUserOptions(IRestrictedListUserOptionsData data)
		{
			return Ensure(data, () =>
				new RestrictedListUserOptions(data, _subscriptionsManager, _propertiesModelRegistry));
		}

		/// <summary>
		/// TicketUserOptions receives the _registry field instead of the properties registry. It is
		/// the only creator in this part wired that way.
		/// </summary>
		public ITicketUserOptions CreateTicketUserOptions(ITicketUserOptionsData data)
		{
			return Ensure(data, () =>
				new TicketUserOptions(data, _subscriptionsManager, _registry));
		}

		public IUserNotificationOptions CreateUserNotificationOptions(IUserNotificationOptionsData data)
		{
			// Notification options depend on the security sub-registry alone.
			return Ensure(data, () =>
				new UserNotificationOptions(data, _subscriptionsManager, _propertiesModelRegistry.SecurityModelRegistry));
		}

		/// <summary>
		/// Like CreatePermissionItem, this builds a new object on every call without Ensure. It
		/// combines an existing restricted list with that list's user options and adds the
		/// subscribers factory, the id generator and the security registry.
		/// </summary>
		public IUserOptionsForRestrictedList CreateUserOptionsForRestrictedList(IRestrictedList restrictedList, IRestrictedListUserOptions restrictedListUserOptions)
		{
			return new UserOptionsForRestrictedList(restrictedList, restrictedListUserOptions, _subscriptionsManager,
				_subscribersFactory, _propertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator, _propertiesModelRegistry.SecurityModelRegistry);
		}

		public IMailNotificationSystem CreateMailNotificationSystem(IMailNotificationSystemData data)
		{
			// The notifications registry is reached through the security registry. A mail
			// notification system therefore depends on that nesting being in place when it is
			// constructed.
			return Ensure(data, () =>
				new MailNotificationSystem(data, _subscriptionsManager, _propertiesModelRegistry.SecurityModelRegistry.NotificationsModelRegistry));
		}
	}
}
