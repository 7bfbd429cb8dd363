using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Common.Cache;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites
{
	/// <summary>
	///     Группа избранных в каталоге избранных.
	/// </summary>
	public class FavoritesGroup : BaseGroup, IFavoritesGroup, IDeleteable
	{
		/// <summary>
		///     Создает группу избранных.
		/// </summary>
		/// <param name="data">Данные группы избранных.</param>
		/// <param name="registry">Реестр.</param>
		/// <param name="subscriptionsManager">Менеджер подписки.</param>
		/// <exception cref="T:System.ArgumentException">Возникнет если нет данных.</exception>
		public FavoritesGroup(IFavoritesGroupData data, IPropertiesModelRegistry registry, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager) : base(data, registry.CommonModelRegistry, subscriptionsManager)
		{
			_registry = registry;
			ICommonModelRegistry commonModelRegistry = _registry.CommonModelRegistry;
			_membersFactory = commonModelRegistry.MembersFactory;
			// The behaviors receive this before the constructor finishes. They must not read
			// members of this group at creation time.
			_locateableApiObjectBehavior = commonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
			_propertyValueOwnersScopeBehavior = _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
			_favoritesStructureItemBehavior = _registry.FavoritesPackageRegistry.ModelObjectsFactory.CreateFavoritesStructureItemBehavior(this);
		}

		/// <summary>
		/// Класс.
		/// </summary>
		public static string LocationClassId => nameof(FavoritesGroupData);

		/// <summary>
		/// Данные.
		/// </summary>
		public static IRunTimeClass LocationDataRunTimeClass => FavoritesGroupData.RunTimeClass();

		/// <summary>
		/// Данные.
		/// </summary>
		public new IFavoritesGroupData Data => (IFavoritesGroupData) base.Data;

		/// <summary>
		/// Каталог избранных.
		/// </summary>
		public IFavoritesCatalog ParentCatalog => (IFavoritesCatalog) base.BaseCatalog;

		/// <summary>
		///     Родительская группа.
		/// </summary>
		public IFavoritesGroup ParentGroup => (IFavoritesGroup) base.BaseParentGroup;

		/// <summary>
		///     Подгруппы.
		/// </summary>
		public IModelCollection<IFavoritesGroup> FavoritesGroups => ((IBaseCollectionWrappingMember<IFavoritesGroup>) _membersFactory.EnsureStoredCollectionMember(ref _favoritesGroups, Data.ChildNodes, this)).Collection;

		/// <summary>
		///     Данные.
		/// </summary>
		IFavoritesStructureItemData IFavoritesStructureItem.Data => Data;

		/// <summary>
		///     Избранные.
		/// </summary>
		public IModelCollection<IAbleToBeFavorite> Favorites => _favoritesStructureItemBehavior.Favorites;

		/// <summary>
		/// Принадлежит ли текущему пользователю.
		/// </summary>
		public bool BelongsToCurrentUser => ParentCatalog.BelongsToCurrentUser;

		/// <summary>
		///     Добавить в избранные.
		/// </summary>
		/// <param name="ableToBeFavorite">Представитель которого надо добавить в избранные.</param>
		/// <returns>(True - если добавили, нет - если уже был добавлен данный представитель в избранных).</returns>
		public bool AddFavorite(IAbleToBeFavorite ableToBeFavorite)
		{
			// The duplicate check runs on the whole catalog, not just this group, so an item
			// already favorited in any group of the catalog is never added a second time.
			if (ParentCatalog.IsThereFavoriteHereOrBelow(ableToBeFavorite))
			{
				return false;
			}

			Data.EnsureRoleFavorite(ableToBeFavorite.Data);
			return true;
		}

		/// <summary>
		///     Удалить из избранных.
		/// </summary>
		/// <param name="ableToBeFavorite">Представитель которого надо удалить из избранных.</param>
		/// <returns>(True - если избранный был и его удалили, False - если избранный отсутствовал).</returns>
		public bool RemoveFavorite(IAbleToBeFavorite ableToBeFavorite) => _favoritesStructureItemBehavior.RemoveFavorite(ableToBeFavorite);

		/// <summary>
		///     Есть ли такой представитель или его дочерний в в избранных.
		/// </summary>
		/// <param name="ableToBeFavorite">Представитель.</param>
		public bool IsThereFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite) => _favoritesStructureItemBehavior.IsThereFavoriteHereOrBelow(ableToBeFavorite);

		/// <summary>
		///     Удалить если есть данный или его дочерний в избранных.
		/// </summary>
		/// <param name="ableToBeFavorite">Представитель.</param>
		public bool RemoveFavoriteHereOrBelow(IAbleToBeFavorite ableToBeFavorite) => _favoritesStructureItemBehavior.RemoveFavoriteHereOrBelow(ableToBeFavorite);

		/// <summary>
		///     Переместить.
		/// </summary>
		/// <param name="favoritesStructureItem">в элемент структуры избранных в которые надо переместить.</param>
		public void MoveTo(IFavoritesStructureItem favoritesStructureItem)
		{
			if (CanMoveTo(favoritesStructureItem))
			{
				// The cast gives null for a catalog target. That null goes to the base MoveTo as
				// moving to the catalog root.
				MoveTo(favoritesStructureItem as IBaseGroup);
			}
		}

		/// <summary>
		///     Проверка возможна ли операция Перемещения.
		/// </summary>
		/// <param name="favoritesStructureItem">в элемент структуры избранных в которые надо переместить.</param>
		public bool CanMoveTo(IFavoritesStructureItem favoritesStructureItem)
		{
			// It stays null for a catalog target or a null argument, and the base check then takes
			// it as moving to the root of the same catalog.
			IBaseGroup newParentNode = null;
			if (favoritesStructureItem != null)
			{
				IFavoritesCatalog newParentCatalog = null;
				switch (favoritesStructureItem)
				{
					case IFavoritesGroup favoritesGroup:
						newParentCatalog = favoritesGroup.ParentCatalog;
						newParentNode = favoritesGroup;
						break;
					case IFavoritesCatalog favoritesCatalog:
						newParentCatalog = favoritesCatalog;
						break;
				}

				// A move to another catalog is always refused, and so is a target that is neither
				// a group nor a catalog, since then newParentCatalog stays null.
				if (!Equals(newParentCatalog, ParentCatalog))
				{
					return false;
				}
			}

			return CanMoveTo(newParentNode);
		}

		/// <summary>
		///     Создать узел.
		/// </summary>
		public override IBaseGroup CreateNode(string name) => CreateFavoritesGroup(name);

		/// <summary>
		///     Создать группу избранных.
		/// </summary>
		/// <param name="name">Имя.</param>
		public IFavoritesGroup CreateFavoritesGroup(string name) => _favoritesStructureItemBehavior.CreateFavoritesGroup(name);

		/// <summary>
		///     Создать группу избранных.
		/// </summary>
		/// <param name="id">Идентификатор для создаваемой группы избранного.</param>
		/// <param name="name">Имя.</param>
		public IFavoritesGroup CreateFavoritesGroup(string name, Guid? id) => _favoritesStructureItemBehavior.CreateFavoritesGroup(id, name);

		/// <summary>
		///     Завершить создание объекта.
		/// </summary>
		public void CompleteCreate()
		{
			// The current parent is passed as both the old and the new value, so the parent-change
			// hooks run once for a newly created group without moving it.
			BeforeSetValueParentNode(ParentGroup, ParentGroup);
			AfterSetValueParentNode(ParentGroup);
		}

		/// <summary>
		///     Информация о локации данного объекта.
		/// </summary>
		public LocationableObjectInfo LocationableObjectInfo => new FavoritesGroupLocationableObjectInfo(this);

		/// <summary>
		/// Абсолютный путь.
		/// </summary>
		public string GetDefaultLocation() => _locateableApiObjectBehavior.GetDefaultLocation();

		/// <summary>
		/// Отсортировано.
		/// </summary>
		public bool IsOrdered => false;

		/// <summary>
		/// Есть экстра-данные.
		/// </summary>
		public bool HasExtraData => false;

		/// <summary>
		/// Является областью быстрого обращения.
		/// </summary>
		public bool FastContains => true;

		/// <summary>
		/// Получить количество.
		/// </summary>
		/// <typeparam name="TPropertyOwner">Тип владельца свойств.</typeparam>
		/// <param name="scopeTemporaryCacheInformation">Кэш области.</param>
		public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner => 0;
		// Деление области на две при помощи данного объекта как разделителя (может интерпритироваться по разному в зависимости от реализации).

		/// <param name="inputScope">
		///     Входная область разделяемая при помощи данного объекта как
		///     разделителя
		/// </param>
		/// <returns>Область, элементы входящие в обе разделяемые области.</returns>
		public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope) => _propertyValueOwnersScopeBehavior.Intersect(inputScope);

		/// <param name="inputScope">Входная область разделяемая при помощи данного объекта как разделителя.</param>
		/// <returns>Область, элементы входящие в разделяемую данным объектом, но не входящие в разделяемую входной областью.</returns>
		public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope) => _propertyValueOwnersScopeBehavior.Except(inputScope);

		/// <param name="inputScope">Входная область разделяемая при помощи данного объекта как разделителя.</param>
		/// <returns>Область елементы, входящие в одну из разделяемых областей.</returns>
		public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope) => _propertyValueOwnersScopeBehavior.Union(inputScope);

		/// <param name="inputScope">Входная область разделяемая при помощи данного объекта как разделителя.</param>
		/// <param name="options">Опции сцепления областей.</param>
		/// <returns>Область собранная по цепочке связей роли свойств на основе объединения областей.</returns>
		public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options) => _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
		// Итераторы и доступ к энумераторам для прохождения и доступа к объектам в области.

		/// <summary>
		/// Получить контракты области.
		/// </summary>
		public IList<IContract> GetScopeContracts() => GetScopeItems<IPropertyOwner>(new ScopeTemporaryCacheInformation()).SelectMany(list => list.SelectMany(item => item.PropertyOwner.AllContracts)).ToList();

		/// <summary>
		/// Получить "секции" объектов с ролью свойств в области. (Массив "секций" может оказаться избыточным в случае сложных групп, при этом массив простых коллекций будет неполон в случае с группами, так как они поддерживают подчиненность коллекций. Н-р. Создание иереархии выборок через собственную роль дочерних элементов. Решается разными методами. Например: 1) В момент логического создания групп взаимозависимости (удаление дочерних совпадающих выборок) 2) Перед использованием (генерация новой коллекции в момент первого заголовка или любого другого метода технически не предусмотренного для самих классов выборок, так как на более низком уровне реализации данной проблемы нежелательно )).
		///  необходимо 'привести' к типу (IList&lt;IPropertyOwnerScopeItem&gt;)
		/// </summary>
		/// <typeparam name="T">Тип владельца свойств.</typeparam>
		public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			// The three blocks below are independent filters on T: an interface type such as
			// IPropertyOwner passes all three, so elements, then link instances, then table rows
			// are yielded in that order.
			var ownerType = new PropertyOwnerType(typeof(T));

			// Shared across all three blocks and the recursive child calls, so an owner reached
			// twice, for example an element favorited both here and in a subgroup, is yielded only
			// once.
			HashSet<IPropertyOwnerScopeItem> outScopeItems = new HashSet<IPropertyOwnerScopeItem>();

			var objectIdGenerator = _registry.CommonModelRegistry.ObjectIdGenerator;
			if (ownerType.IsInterface || ownerType.IsElement)
			{
				// The Where with Add both filters and records; ToList forces it now, so the set is
				// filled before the child groups are walked and they cannot yield these items
				// again.
				var scopeItems = GetChildElementsForGetScopeItems().Select(t => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(t, objectIdGenerator)).Where(t => outScopeItems.Add(t)).ToList();

				// Empty batches are never yielded, so a group with no live favorites contributes
				// nothing rather than an empty list.
				if (scopeItems.Count > 0)
				{
					yield return scopeItems;
				}

				foreach (var childScopeItems in GetScopeItemsFromChildren<IElement>(outScopeItems))
				{
					yield return childScopeItems;
				}
			}

			if (ownerType.IsInterface || ownerType.IsLinkInstance)
			{
				// Links are taken from the live favorited elements of this group only; the
				// subgroups add their own through the recursive call below.
				foreach (var linkInstances in GetChildLinkInstancesForGetScopeItems(GetChildElementsForGetScopeItems()))
				{
					var scopeItems = linkInstances.Select(linkInstance => (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(linkInstance, objectIdGenerator)).Where(scopeItem => outScopeItems.Add(scopeItem)).ToList();
					if (scopeItems.Count > 0)
					{
						yield return scopeItems;
					}
				}

				foreach (var childScopeItems in GetScopeItemsFromChildren<ILinkInstance>(outScopeItems))
				{
					yield return childScopeItems;
				}
			}

			// Table rows are looked up for the owners of this group directly, both elements and
			// their link instances. These rows are not checked against outScopeItems, so the same
			// row can also come back from a subgroup.
			if (ownerType.IsInterface || ownerType.IsTablePropertyRow)
			{
				// Сборщик дочерних областей выборки.
				var elements = GetChildElementsForGetScopeItems().ToList();
				var linkInstances = GetChildLinkInstancesForGetScopeItems(elements).SelectMany(instances => instances);

				// Union drops an owner that appears twice in the combined list before the
				// table-row lookups run.
				var propertyOwners = elements.Union<IPropertyOwner>(linkInstances).ToList();

				foreach (var scopeItems in _propertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedByConcept(propertyOwners))
				{
					if (scopeItems.Count > 0)
					{
						yield return scopeItems;
					}
				}

				foreach (var scopeItems in _propertyValueOwnersScopeBehavior.GetTablePropertyRowsScopeItemsForPropertyOwnersAssignedDirectly(propertyOwners))
				{
					if (scopeItems.Count > 0)
					{
						yield return scopeItems;
					}
				}

				// This runs last, so the rows of subgroups follow the rows of this group.
				foreach (var scopeItems in GetScopeItemsFromChildren<ITablePropertyRow>(outScopeItems)) // Вернет детей подгрупп выборки
				{
					yield return scopeItems;
				}
			}
		}

		// Получить живые элементы из избранных группы.
		private IEnumerable<IElement> GetChildElementsForGetScopeItems()
		{
			// Favorites that are not elements, such as groups, and elements that are no longer
			// alive are skipped. Multi-cataloged favorites have already been replaced by their
			// owners in GetAllGroupElements.
			return GetAllGroupElements().OfType<IElement>().Where(t => t.IsAlive);
		}

		private static IEnumerable<IEnumerable<ILinkInstance>> GetChildLinkInstancesForGetScopeItems(IEnumerable<IElement> elements)
		{
			// Each element gives one inner sequence, so the caller gets one batch per element.
			// LinksIncludingEmptyAndUnordered takes in every link of the element, and only live
			// linked instances are kept.
			return elements.Select(element => element.LinksIncludingEmptyAndUnordered.SelectMany(link => link.LinkedInstances).Where(instance => instance.IsAlive));
		}

		// Получить коллекцию дочерних областей элементов и выборок рекурсивно.
		private IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItemsFromChildren<T>(HashSet<IPropertyOwnerScopeItem> outScopeItems) where T : class, IPropertyOwner
		{
			// A single cache object is shared by all child groups in this call. It is a fresh one,
			// not the cache the caller passed to GetScopeItems.
			var scopesCache = new ScopeTemporaryCacheInformation();
			// ChildNodes are cast to IFavoritesGroup, so a child of any other type throws here.
			// Each batch from a child is filtered against the shared set, which drops items
			// already seen at this level or in an earlier sibling.
			return ChildNodes.Cast<IFavoritesGroup>().Where(t => t.IsAlive).SelectMany(childNode => childNode.GetScopeItems<T>(scopesCache), (childNode, childItems) => childItems.Where(outScopeItems.Add).ToList()).Where(items => items.Count > 0);
		}
		
		/// <summary>
		///     Получить перечислитель.
		/// </summary>
		/// <param name="scopeTemporaryCacheInformation">Кэш области.</param>
		/// <typeparam name="T">Тип владельца свойств.</typeparam>
		public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
		}

		/// <summary>
		///     Получить перечислитель объектов типа T. (Токен отмены не получает и не проверяет, так как простой метод не подлежит отмене, необходимо проверить перед вызовом). Рабочий метод!.
		/// </summary>
		/// <param name="simplify">Упростить список.</param>
		/// <param name="scopeTemporaryCacheInformation">Кэш области.</param>
		/// <typeparam name="T">Тип владельца свойств.</typeparam>
		public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
		}

		/// <summary>
		///     Получить перечислитель объектов типа T. (Токен отмены не получает и не проверяет, так как простой метод не подлежит отмене, необходимо проверить перед вызовом). Рабочий метод!.
		/// </summary>
		/// <param name="simplify">Упростить список.</param>
		/// <typeparam name="T">Тип владельца свойств.</typeparam>
		public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner => GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());

		/// <summary>
		///     Получить дочерние узлы для данного экземпляра области.
		/// </summary>
		/// <param name="scopeTemporaryCacheInformation">Кэш области.</param>
		public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
		}

		/// <summary>
		///     Получить дочерние узлы для данного экземпляра области.
		/// </summary>
		/// <returns>Массив идентификаторов владельцев свойств.</returns>
		/// <typeparam name="T">Тип владельца свойств.</typeparam>
		public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
		{
			// The result is cached under this group's Identifier, so later calls with the same
			// cache return the first list even after the favorites change, whatever T is. Distinct
			// is needed because the table-row batches can repeat owners.
			return cache.GetOrCreate(Identifier, () => GetScopeItems<T>(new ScopeTemporaryCacheInformation()).SelectMany(list => list.Select(item => item.PropertyOwner.Identifier)).Distinct().ToList());
		}

		/// <summary>
		///     Обеспечить наличие объекта в область и получить элемент области с объектом.
		/// </summary>
		/// <param name="scopeItems">Коллекция элементов области.</param>
		/// <param name="scopeTemporaryCacheInformation">Кэш области.</param>
		public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) => scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));

		private bool ContainsPropertyValueOwner(IPropertyOwner propValueOwner)
		{
			switch (propValueOwner)
			{
				case IElement element:
					return StaticContainsElement(element);
				case ILinkInstance linkInstance:
					// A link instance counts as inside the scope when either of its ends is an
					// element inside the scope.
					return StaticContainsElement(linkInstance.SourceLinkableItem.LinkedElement) || StaticContainsElement(linkInstance.DestinationLinkableItem.LinkedElement);
				case IGroup group:
					// A group is inside the scope when this group is one of its ancestors; the
					// group itself is not.
					return group.AllParentNodes.Contains(this); // FavoritesGroup может быть дочерним только для Избранных.
				case ITablePropertyRow tablePropertyRow:
					// A table row follows its owner, which can be a link instance or another row,
					// through recursion.
					return ContainsPropertyValueOwner(tablePropertyRow.Owner);
				default:
					return false;
			}
		}

		private bool StaticContainsElement(IElement element)
		{
			// Both the direct favorite owners of the element and those of its multi-cataloged
			// items are collected. OfType drops owners that are catalogs, so an element favorited
			// only at catalog root is not in any group scope.
			var ownerFavoritesStructureItem = new HashSet<IFavoritesGroup>(element.MultiCatalogedItems.SelectMany(item => item.OwnerFavoritesStructureItem).Union(element.OwnerFavoritesStructureItem).OfType<IFavoritesGroup>());

			// The AllChildNodes role is loaded before the descendant check below. Without this,
			// the check could run against children that have not been fetched yet.
			_registry.FetchRoleObjects(new[] {this}, FavoritesGroupData.RoleAllChildNodes, DataObjectLoadType.Object);

			// An element belongs to the scope when it is favorited here or in any group below.
			return ownerFavoritesStructureItem.Contains(this) || ownerFavoritesStructureItem.Any(t => AllChildNodes.Contains(t));
		}

		/// <summary>
		///     Обеспечить наличие объекта в коллекцию и получить элемент области с объектом.
		/// </summary>
		/// <param name="propertyOwner">Владелец свойств.</param>
		/// <param name="scopeTemporaryCacheInformation">Кэш области.</param>
		public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
		{
			return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
		}

		/// <summary>
		///     Обеспечить наличие объекта в область и получить элемент области с объектом.
		/// </summary>
		/// <param name="propertyOwner">Владелец свойств.</param>
		public bool Contains(IPropertyOwner propertyOwner) => Contains(propertyOwner, new ScopeTemporaryCacheInformation());

		/// <summary>
		///     Получить перечислитель.
		/// </summary>
		/// <typeparam name="T">Тип владельца свойств.</typeparam>
		public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner => GetEnumerable<T>(new ScopeTemporaryCacheInformation());

		/// <summary>
		///     Распечатать в консоль иерархию.
		/// </summary>
		/// <param name="level">Уровень.</param>
		public void Traverse(int level)
		{
			_propertyValueOwnersScopeBehavior.Traverse(level);
		}

		/// <summary>
		///     Реестр.
		/// </summary>
		private readonly IPropertiesModelRegistry _registry;

		/// <summary>
		///     Как создавать промежуточные объекты.
		/// </summary>
		private readonly IMembersFactory _membersFactory;

		/// <summary>
		/// Области свойств.
		/// </summary>
		private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;

		/// <summary>
		/// Данные элемента структуры избранных.
		/// </summary>
		private readonly IFavoritesStructureItemBehavior _favoritesStructureItemBehavior;

		/// <summary>
		///     Подгруппы.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IFavoritesGroup>> _favoritesGroups;

		private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;

		void IDeleteable.Delete()
		{
			Delete();
		}

		IOwnerScopeData IOwnerScope.Data => Data;

		// Вернет избранные группы, подставляя вместо многокаталогизированных их владельцев.
		protected IEnumerable<IAbleToBeFavorite> GetAllGroupElements()
		{
			// A multi-cataloged favorite is replaced by its GroupPropertyOwner, so scope queries
			// see the owning object and not the catalog entry.
			return Favorites.Select(favorite => favorite is IMultiCatalogedItem item ? item.GroupPropertyOwner : favorite);
		}
	}
}
