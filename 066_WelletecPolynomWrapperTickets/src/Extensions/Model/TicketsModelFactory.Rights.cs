/*
 * Turns data records into live model objects for the tickets wrapper, covering notifications,
 * restricted lists, catalog, group, concept and reference security, class and unique id behaviors,
 * tickets, and business process definitions and their runtime parts. Most methods pass the
 * incoming data and a constructor lambda to Ensure, so an object is only built if and when Ensure
 * calls that delegate. Methods that take no data, or take an existing model object, call the
 * constructor directly and build a new instance on each call. Constructors depend on shared fields
 * of this partial class: the subscriptions manager, the properties model registry, the tickets
 * registry and, for security types, the access control manager.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Common;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
	public partial class TicketsModelFactory : ITicketsModelFactory
	{
		public IToastNotificationSystem CreateToastNotificationSystem(IToastNotificationSystemData data)
		{
			// The three notification types get the same dependency set, with the notifications
			// registry reached through the security registry held by the properties registry.
			return Ensure(data, () => new ToastNotificationSystem(data, _subscriptionsManager, _propertiesModelRegistry.SecurityModelRegistry.NotificationsModelRegistry));
		}

		public INotificationSystem CreateNotificationSystem(INotificationSystemData data)
		{
			return Ensure(data, () => new NotificationSystem(data, _subscriptionsManager, _propertiesModelRegistry.SecurityModelRegistry.NotificationsModelRegistry));
		}

		public IToastMessage CreateToastMessage(IToastMessageData data)
		{
			return Ensure(data, () => new ToastMessage(data, _subscriptionsManager, _propertiesModelRegistry.SecurityModelRegistry.NotificationsModelRegistry));
		}

		public IRestrictedList CreateRestrictedListData(IRestrictedListData data)
		{
			// Restricted lists are the only objects here given the RTF tools, along with the whole
			// properties registry.
			return Ensure(data, () => new RestrictedList(data, _subscriptionsManager, _propertiesModelRegistry, _rtfTools));
		}

		public IRestrictedListRoleItem CreateRestrictedListRoleItem(IRestrictedList restrictedList, IRole role)
		{
			// No Ensure and no data record: every call builds a new item linking the list and the
			// role. It also gets the subscribers factory and the shared object id generator.
			return new RestrictedListRoleItem(restrictedList,
											  role,
											  _subscriptionsManager,
											  _subscribersFactory,
											  _propertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator);
		}

		public IRestrictedListGroupPropertyOwnerItem CreateRestrictedListGroupPropertyOwnerItem(IGroupPropertyOwner groupPropertyOwner,
			IRestrictedList restrictedList)
		{
			// The method takes the owner first, but the constructor expects the restricted list
			// first, so the arguments are swapped on purpose to match it.
			return new RestrictedListGroupPropertyOwnerItem(restrictedList,
															groupPropertyOwner,
															_subscriptionsManager,
															_subscribersFactory,
															_propertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator);
		}

		public IStructureConceptRightStorableBehavior CreateStructureConceptRightBehavior(IStructureConceptRightStorable structureConceptRightStorable)
		{
			// Behavior objects just wrap the storable they are given and receive no registries or
			// managers.
			return new StructureConceptRightStorableBehavior(structureConceptRightStorable);
		}

		public IStructureRightStorableBehavior CreateStructureRightBehavior(IStructureRightStorable structureRightStorable)
		{
			return new StructureRightStorableBehavior(structureRightStorable);
		}

		public IMultiCatalogedItem CreateMultiCatalogedItem(IMultiCatalogedItemData data)
		{
			// Catalog and security storables built from data take the properties registry before
			// the subscriptions manager. This order differs from the notification and ticket
			// constructors, so check each signature when adding a dependency.
			return Ensure(data, () => new MultiCatalogedItem(data, _propertiesModelRegistry, _subscriptionsManager));
		}
		public ICatalogSecurityStorable CreateSecuritableCatalogSecurity(ICatalogSecurityStorableData data)
		{
			return Ensure(data, () => new CatalogSecurityStorable(data, _propertiesModelRegistry, _subscriptionsManager));
		}
		public ICatalogSecurity CreateConcreteCatalogSecurity()
		{
			// Catalog and group security are built without data and use the access control
			// manager. Each call returns a separate instance.
			return new CatalogSecurity(_propertiesModelRegistry, _accessControlManager, _subscriptionsManager);
		}
		public IGroupSecurity CreateConcreteGroupSecurity()
		{
			return new GroupSecurity(_propertiesModelRegistry, _accessControlManager, _subscriptionsManager);
		}
		public IStructureRight CreateCatalogRight()
		{
			// Catalog rights are built as StructureRight with no data record and a null third
			// constructor argument, while group rights use their own GroupRight type.
			return new StructureRight(_subscriptionsManager, _propertiesModelRegistry, null);
		}
		public IGroupRight CreateGroupRight()
		{
			return new GroupRight(_subscriptionsManager, _propertiesModelRegistry);
		}
		public ICatalogRightStorable CreateSecuritableCatalogRight(ICatalogRightStorableData data)
		{
			// Storable catalog rights come from a data record through Ensure, unlike the data-less
			// rights built just above.
			return Ensure(data, () => new CatalogRightStorable(data, _propertiesModelRegistry, _subscriptionsManager));
		}
		public IElementSecurity CreateElementSecurity(ISecuritableElement securitableElement)
		{
			// Element security wraps an existing securitable element instead of a data record, so
			// it bypasses Ensure. It is one of the security types that gets the access control
			// manager.
			return new ElementSecurity(securitableElement, _propertiesModelRegistry, _accessControlManager, _subscriptionsManager);
		}
		public IStructureConceptRight CreateConcreteStructureConceptRight()
		{
			// Built with no data record, and only the properties registry and the subscriptions
			// manager.
			return new StructureConceptRight(_propertiesModelRegistry, _subscriptionsManager);
		}
		public IGroupConceptRightStorable CreateSecuritableCatalogNodeConceptRight(IGroupConceptRightStorableData data)
		{
			// Of the storable rights, only the group concept right also gets the access control
			// manager, placed last after the subscriptions manager.
			return Ensure(data, () => new GroupConceptRightStorable(data, _propertiesModelRegistry, _subscriptionsManager, _accessControlManager));
		}
		public IStructureConceptSecurity CreateConceptSecurity(IStructureConceptSecurityData data)
		{
			// Concept security takes the access control manager before the subscriptions manager,
			// which is the reverse of the group concept right constructor above.
			return Ensure(data, () => new StructureConceptSecurity(data, _propertiesModelRegistry, _accessControlManager, _subscriptionsManager));
		}
		public IGroupRightStorable CreateSecuritableCatalogNodeRight(IGroupRightStorableData data)
		{
			return Ensure(data, () => new GroupRightStorable(data, _propertiesModelRegistry, _subscriptionsManager));
		}
		public IGroupSecurityStorable CreateSecuritableCatalogNodeSecurity(IGroupSecurityStorableData data)
		{
			return Ensure(data, () => new GroupSecurityStorable(data, _propertiesModelRegistry, _subscriptionsManager));
		}
		public IReferenceRight CreateStandardReferenceRight(IReferenceRightData data)
		{
			// The reference right and reference security constructors use the same order as the
			// catalog storables. Only the security type adds the access control manager.
			return Ensure(data, () => new ReferenceRight(data, _propertiesModelRegistry, _subscriptionsManager));
		}
		public IReferenceSecurity CreateStandardReferenceSecurity(IReferenceSecurityData data)
		{
			return Ensure(data, () => new ReferenceSecurity(data, _propertiesModelRegistry, _subscriptionsManager, _accessControlManager));
		}

		public IAbleToHaveClassIdBehavior CreateAbleToHaveClassIdBehavior()
		{
			// Needs no dependencies, so a plain new instance is returned.
			return new AbleToHaveClassIdBehavior();
		}

		public IAbleToHaveUniqueIdBehavior CreateAbleToHaveUniqueIdBehavior(IAbleToHaveUniqueId ableToHaveUniqueId,
			IClassIdsPackageRegistry registry)
		{
			// The constructor gets the wrapped object and the class ids package registry taken
			// from the properties registry.
			return new AbleToHaveUniqueIdBehavior(ableToHaveUniqueId, _propertiesModelRegistry.ClassIdsPackageRegistry);
		}

		public ITicket CreateTicket(ITicketData data)
		{
			// From here down, ticket and business process objects are built with the tickets
			// registry in _registry rather than the properties registry, always passing data, the
			// subscriptions manager and that registry in this order.
			return Ensure(data, () => new Ticket(data, _subscriptionsManager, _registry));
		}

		public ITicketsManager CreateTicketsManager(ITicketsManagerData data)
		{
			return Ensure(data, () => new TicketsManager(data, _subscriptionsManager, _registry));
		}

		public ITicketMigrationManager CreateTicketMigrationManager()
		{
			// The migration manager is built without data and gets the shared object id generator,
			// so any ids it creates come from the same source as those of the restricted list
			// items.
			return new TicketMigrationManager(_registry, _subscriptionsManager, _propertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator);
		}

		public IBusinessProcessDefinition CreateBusinessProcessDefinition(IBusinessProcessDefinitionData data)
		{
			// The six definition factories build the template side of a business process: the
			// process, its start and finish events, gateways, lanes and user tasks.
			return Ensure(data, () => new BusinessProcessDefinition(data, _subscriptionsManager, _registry));
		}

		public IFinishEventDefinition CreateFinishEventDefinition(IFinishEventDefinitionData data)
		{
			return Ensure(data, () => new FinishEventDefinition(data, _subscriptionsManager, _registry));
		}

		public IGatewayDefinition CreateGatewayDefinition(IGatewayDefinitionData data)
		{
			return Ensure(data, () => new GatewayDefinition(data, _subscriptionsManager, _registry));
		}

		public ILaneDefinition CreateLaneDefinition(ILaneDefinitionData data)
		{
			return Ensure(data, () => new LaneDefinition(data, _subscriptionsManager, _registry));
		}

		public IStartEventDefinition CreateStartEventDefinition(IStartEventDefinitionData data)
		{
			return Ensure(data, () => new StartEventDefinition(data, _subscriptionsManager, _registry));
		}

		public IUserTaskDefinition CreateUserTaskDefinition(IUserTaskDefinitionData data)
		{
			return Ensure(data, () => new UserTaskDefinition(data, _subscriptionsManager, _registry));
		}

		public IBusinessProcess CreateBusinessProcess(IBusinessProcessData data)
		{
			// These factories build the runtime counterparts of the definitions above, one for
			// each definition type, with the same constructor shape.
			return Ensure(data, () => new BusinessProcess(data, _subscriptionsManager, _registry));
		}

		public IFinishEvent CreateFinishEvent(IFinishEventData data)
		{
			return Ensure(data, () => new FinishEvent(data, _subscriptionsManager, _registry));
		}

		public IGateway CreateGateway(IGatewayData data)
		{
			return Ensure(data, () => new Gateway(data, _subscriptionsManager, _registry));
		}

		public ILane CreateLane(ILaneData data)
		{
			return Ensure(data, () => new Lane(data, _subscriptionsManager, _registry));
		}

		public IStartEvent CreateStartEvent(IStartEventData data)
		{
			return Ensure(data, () => new StartEvent(data, _subscriptionsManager, _registry));
		}

		public IUserTask CreateUserTask(IUserTaskData data)
		{
			return Ensure(data, () => new UserTask(data, _subscriptionsManager, _registry));
		}

		public ITicketMessage CreateTicketMessage(ITicketMessageData data)
		{
			// Ticket messages follow the same data, subscriptions and registry pattern as tickets.
			return Ensure(data, () => new TicketMessage(data, _subscriptionsManager, _registry));
		}

		public ITicketStructureItemContext CreateTicketAccountableUsersSource(ITicketStructureItemContextData data)
		{
			// Builds a TicketStructureItemContext from its data record and wraps it through Ensure
			// like the other ticket types.
			return Ensure(data, () => new TicketStructureItemContext(data, _subscriptionsManager, _registry));
		}

		public ITicketStructureItemContextStorageStored CreateTicketStructureItemContextStorageStored(ITicketStructureItemContextStorageData data)
		{
			// The storage-backed variant of the structure item context, built from its own storage
			// data type.
			return Ensure(data, () => new TicketStructureItemContextStorageStored(data, _subscriptionsManager, _registry));
		}

		/// <inheritdoc />
		public IAccountableSecurityElementsContainerStored CreateAccountableSecurityElementsContainerStored(IAccountableSecurityElementsContainerData data)
		{
			// Builds the stored container of accountable security elements through Ensure with the
			// tickets registry, the last factory in this part of the class.
			return Ensure(data, () => new AccountableSecurityElementsContainerStored(data, _subscriptionsManager, _registry));
		}
	}
}
