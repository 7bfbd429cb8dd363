using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
	/// <summary>  	Поведение IStructureItem. </summary>

	public class StructureItemBehavior : IStructureItemBehavior
	{
		private readonly IStructureItem _owner;
		private readonly IPropertiesModelRegistry _registry;
		private WeakReference<ICalculatedCollectionMember<IStructureItem>> _allParentStructureItemsMember;

		/// <summary>   	Gets the members factory. </summary>
		/// 
		/// <value> The members factory. </value>

		IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

		/// <summary>  	Конструктор. </summary>
		///
		/// <param name="owner">   	Владелец. </param>
		/// <param name="registry">	Реестр. </param>

		public StructureItemBehavior(IStructureItem owner, IPropertiesModelRegistry registry)
		{
			_owner = owner;
			_registry = registry;
		}

		/// <summary>  	Gets all parent structure items. </summary>
		/// 
		/// <value>  	All parent structure items. </value>

		public IModelCollection<IStructureItem> AllParentStructureItems
		{
			get
			{
				return MembersFactory.EnsureCalculatedCollectionMember(
					ref _allParentStructureItemsMember,
					_owner,
					CalculateAllParentStructureItems,
					GetPublishersFunc,
					nameof(AllParentStructureItems)).Collection;
			}
		}

		/// <summary>  	Вычисляет коллекцию: все родительские структурные элементы. </summary>
		///
		/// <returns>  	Коллекцию все родительские структурные элементы. </returns>

		private IEnumerable<IStructureItem> CalculateAllParentStructureItems()
		{
			// The list is ordered from the root down to the direct parent: the parent's own chain
			// comes first and the parent goes last. For root A with child B and grandchild C, C's
			// list is [A, B].
			var parent = _owner.ParentStructureItem;

			// A root item has no parents, so it gets an empty collection, not null.
			if (parent == null)
				return Array.Empty<IStructureItem>();

			// A copy is made, so adding the parent does not change the parent's own collection.
			var parents = parent.AllParentStructureItems.ToList();
			parents.Add(parent);

			return parents;
		}

		/// <summary>  	Возвращает публикующие объекты для коллекции: все родительские структурные
		/// 			элементы. </summary>
		///
		/// <returns>  	Публикующие объекты. </returns>

		private IList<IPublisher> GetPublishersFunc()
		{
			// Publishers are the parent's chain, so changes higher up reach this item, and the
			// owner's ParentStructureItem member, so moving the item triggers a recalculation.
			List<IPublisher> publishers = new List<IPublisher>();

			var parent = _owner.ParentStructureItem;
			if (parent != null)
				publishers.Add(parent.AllParentStructureItems);

			publishers.Add(new MemberProxy(_owner, nameof(IStructureItem.ParentStructureItem), SubscriptionMode.Hard));

			return publishers;
		}
	}
}
