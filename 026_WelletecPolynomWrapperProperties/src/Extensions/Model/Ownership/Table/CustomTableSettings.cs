/*
 * Keeps transient, per-instance table settings for a structure item, built from calculated
 * members. Default property qualifiers mirror the item's TableSettings. Column definitions come
 * from the current user's settings when present and otherwise from the shared TableSettings.
 * NeedApply is true when any column definition exists. Each derive function is paired with a
 * subscribe function that lists the publishers it depends on, so both must follow the same null
 * branches. The object is also its own publisher: it forwards events to the subscriptions manager
 * and drops its subscribers once it reports a deleted state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using ICalculatedMember = Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.ICalculatedMember<bool>;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
	public partial class CustomTableSettings : ICustomTableSettings
	{
		private readonly IPropertiesModelRegistry _registry;
		/// <summary>
		/// Created lazily on the first NeedApply read and held strongly, whereas the two collection
		/// members below are held through weak references.
		/// </summary>
		private ICalculatedMember _needApplyMember;
		/// <summary>
		/// Passed by ref to EnsureCalculatedCollectionMember, which fills it when the collection is
		/// first read.
		/// </summary>
		private WeakReference<ICalculatedCollectionMember<IPropertyQualifier>> _defaultPropertyQualifiersMember;
		private WeakReference<ICalculatedCollectionMember<ITableColumnDefinition>> _tableColumnDefinitionsMember;


		/// <summary>
		/// A comb GUID given once per instance, separate from ObjectId and TypeId.
		/// </summary>
		public Guid Id { get; } = CombGuidHelper.NewGuid();

		public CustomTableSettings(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
		{
			SubscriptionsManager = subscriptionsManager;
			_registry = registry;
			// The class name is the key given to the registry's id generator, and the result
			// supplies both TypeId and ObjectId.
			var id = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(CustomTableSettings));
			TypeId = id.TypeId;
			ObjectId = id.Id;
		}

		public ISubscriptionsManager SubscriptionsManager { get; }

		private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

		/// <summary>
		/// The ?? assignment builds the member only once. SubscribeNeedApply ties it to the column
		/// collection.
		/// </summary>
		private ICalculatedMember NeedApplyMember =>
			_needApplyMember ??
			(_needApplyMember = MembersFactory.CreateCalculatedMember<bool>(this,
				DeriveNeedApply,
				nameof(NeedApply), SubscribeNeedApply));

		public bool NeedApply => NeedApplyMember.Value;

		public IModelCollection<IPropertyQualifier> DefaultPropertyQualifiers =>
			MembersFactory
				.EnsureCalculatedCollectionMember(ref _defaultPropertyQualifiersMember, this,
					DeriveDefaultPropertyQualifiers, SubscribeDefaultPropertyQualifiers).Collection;

		public IStructureItemWithTableSettings StructureItem { get; set; }

		public IModelCollection<ITableColumnDefinition> TableColumnDefinitions =>
			MembersFactory
				.EnsureCalculatedCollectionMember(ref _tableColumnDefinitionsMember, this,
					DeriveTableColumnDefinitions, SubscribeTableColumnDefinitions).Collection;

		/// <summary>
		/// Yields an empty sequence when StructureItem or its TableSettings is null, so the
		/// collection is empty rather than failing.
		/// </summary>
		private IEnumerable<IPropertyQualifier> DeriveDefaultPropertyQualifiers()
		{
			return StructureItem?.TableSettings?.DefaultPropertyQualifiers ?? Enumerable.Empty<IPropertyQualifier>();
		}

		private bool DeriveNeedApply()
		{
			return TableColumnDefinitions.Any();
		}

		/// <summary>
		/// Requires StructureItem to be set, and also its TableSettings when
		/// TableSettingsForCurrentUser is null. Example: with user settings present, the user's
		/// columns are returned and the shared ones are ignored.
		/// </summary>
		private IEnumerable<ITableColumnDefinition> DeriveTableColumnDefinitions()
		{
			var settings = StructureItem.TableSettingsForCurrentUser;
			return settings != null ? settings.TableColumnDefinitions : StructureItem.TableSettings.TableColumnDefinitions;
		}

		/// <summary>
		/// Always watches this object's StructureItem, then adds deeper publishers only as far as
		/// the chain is non-null. A later assignment of StructureItem or TableSettings is therefore
		/// observed.
		/// </summary>
		private IList<IPublisher> SubscribeDefaultPropertyQualifiers()
		{
			var result = new List<IPublisher>
			{
				new MemberProxy(this,
					nameof(StructureItem))
			};
			if (StructureItem == null) return result;

			result.Add(new MemberProxy(StructureItem, nameof(StructureItem.TableSettings)));
			if (StructureItem.TableSettings == null) return result;

			result.Add(StructureItem.TableSettings.DefaultPropertyQualifiers);
			return result;
		}

		private IPublisher SubscribeNeedApply()
		{
			return TableColumnDefinitions;
		}

		/// <summary>
		/// Watches both the user and the shared settings members even when user settings exist, so
		/// a switch between them is observed. With no StructureItem the list is empty.
		/// </summary>
		private IList<IPublisher> SubscribeTableColumnDefinitions()
		{
			var result = new List<IPublisher>();
			if (StructureItem == null) return result;

			result.Add(new MemberProxy(StructureItem, nameof(StructureItem.TableSettingsForCurrentUser)));

			var settings = StructureItem.TableSettingsForCurrentUser;
			if (settings != null)
			{
				result.Add(settings.TableColumnDefinitions);
			}

			result.Add(new MemberProxy(StructureItem, nameof(StructureItem.TableSettings)));
			var item = StructureItem.TableSettings;
			if (item != null)
			{
				result.Add(item.TableColumnDefinitions);
			}

			return result;
		}

		/// <summary>
		/// Subscribes the NeedApply value, whose subscription targets TableColumnDefinitions, so
		/// this also sets up the column collection member.
		/// </summary>
		public void SignAllDerived()
		{
			NeedApplyMember.SubscribeValue();
		}

		/// <summary>
		/// Always reports true, and assigned values are discarded.
		/// </summary>
		public bool CanEmit
		{
			get { return true; }
			set { }
		}

		public IEnumerable<ISubscriber> Subscribers { get; set; }

		/// <summary>
		/// Forwards the event to the subscriptions manager when one is set. Only after that, on a
		/// StateChangedEvent to Deleted, does it remove every subscriber.
		/// </summary>
		public void EmitEvent(Event anEvent)
		{
			SubscriptionsManager?.EmitEvent(this, anEvent);
			if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.Deleted)
				this.UnSubscribeAllSubscribers();
		}

		public int ObjectId { get; }

		public short TypeId { get; }

		/// <summary>
		/// Storage type and write access are fixed values that do not depend on any state.
		/// </summary>
		public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

		public bool WriteAccess => true;
	}
}
