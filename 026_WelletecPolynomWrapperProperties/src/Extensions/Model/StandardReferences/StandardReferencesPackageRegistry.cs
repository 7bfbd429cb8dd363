namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Welletec.Polynom.Common.Helpers;
	using Welletec.Polynom.Common.Values;
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.DataLayer;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

	using Engine.Extensions;


	/// <summary>  	Реестр для пакета StandardReferencesPackage. </summary>

	public class StandardReferencesPackageRegistry : Welletec.Polynom.Wrapper.Common.Extensions.Model.ModelRegistry, IStandardReferencesPackageRegistry
	{
		/// <summary>  	Имя экстра-атрибута с расположением классификатора. </summary>

		public const string ExtraLocationAttribute = "ClassificationItem.ExtraLocation";

		/// <summary>   	Фабрика членов. </summary>

		Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.IMembersFactory _membersFactory;

		/// <summary>   	Член-коллекция всех стандартных ссылок. </summary>

		System.WeakReference<Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.IStoredCollectionMember<IReference>> _allStandardReferencesCollectionMember;

		/// <summary>  	Gets the properties model registry. </summary>
		/// 
		/// <value>  	The properties model registry. </value>

		public IPropertiesModelRegistry PropertiesModelRegistry { get; private set; }

		/// <summary>  	Конструктор </summary>
		///
		/// <param name="modelObjectsFactory"> 	Фабрика model-объектов. </param>
		/// <param name="membersFactory">      	The members factory. </param>
		/// <param name="objectManager">       	The object manager. </param>

		public StandardReferencesPackageRegistry(
			IStandardReferencesPackageFactory modelObjectsFactory,
			Welletec.Polynom.Wrapper.Common.Extensions.Model.Members.IMembersFactory membersFactory,
			ICoreObjectManager objectManager)
			: base(modelObjectsFactory, objectManager)
		{
			_membersFactory = membersFactory;

			ModelObjectsFactory = modelObjectsFactory;
		}

		/// <summary>  	Gets the model objects factory. </summary>
		/// 
		/// <value>  	The model objects factory. </value>

		public IStandardReferencesPackageFactory ModelObjectsFactory { get; }

		/// <summary>  	Инициализация реестра пакета.Этот метод вызывается автоматически в конструкторе главного
		/// 			реестра.Параметром передается ссылка на главный реестр. </summary>

		public void Init(IPropertiesModelRegistry propertiesModelRegistry)
		{
			PropertiesModelRegistry = propertiesModelRegistry;
		}

		/// <summary>  	Все справочники ссылок. </summary>
		/// 
		/// <value>  	The all reference catalogs. </value>

		public IAllStandardReferences AllStandardReferences
		{
			// A new model wrapper is made on every get, over the single AllStandardReferencesData
			// instance.
			get { return ModelObjectsFactory.CreateAllStandardReferences(_objectManager.Instance<AllStandardReferencesData>()); }
		}

		/// <summary>  	Возвращает список всех ссылок. </summary>
		/// 
		/// <value>  	The all reference catalogs collection. </value>

		public Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<IReference> AllStandardReferencesCollection
		{
			get
			{
				// The collection member is kept through a weak reference and rebuilt by
				// EnsureStoredCollectionMember when it has been collected; it is filled from every
				// IReferenceData instance.
				return _membersFactory.EnsureStoredCollectionMember(
					ref _allStandardReferencesCollectionMember,
					(IPublisherEnumerable<IReferenceData>)_objectManager.AllInstances<IReferenceData>(),
					this,
					nameof(AllStandardReferencesCollection)).Collection;
			}
		}

		/// <summary>  	Менеджер(адресная книга) ссылок на справочники. </summary>
		/// 
		/// <value>  	The reference catalogs manager. </value>

		public IReferencesManager ReferencesManager
		{
			get { return ModelObjectsFactory.CreateReferencesManager(_objectManager.Instance<ReferencesManagerData>()); }
		}

		/// <summary>  	Извлекает все родительские узлы для заданных узлов справочника. </summary>
		///
		/// <param name="allNodes">	Все узлы. </param>

		public void FetchAllParentNodes(IEnumerable<IGroup> allNodes)
		{
			// Parent nodes are loaded recursively for all given nodes in one call rather than one
			// call per node.
			_objectManager.FetchRoleObjects(
				allNodes.Select(node => node.Data),
				GroupData.RoleAllParentNodes,
				DataObjectLoadType.Recursive);
		}

		/// <summary>  	Делает выборку дочерних узлов данного узла. </summary>
		///
		/// <param name="group">   	Узел. </param>
		/// <param name="loadType">	Тип выборки. </param>

		public void FetchReferenceCatalogNodeChildNodes(IMultiGroup group, DataObjectLoadType loadType)
		{
			_objectManager.FetchRoleObjects(
				new ICoreObject[] { group.Data },
				MultiGroupData.RoleChildNodes,
				loadType);
		}

		/// <summary>  	Создает новый объект класса Catalog </summary>
		///
		/// <param name="reference">   	Ссылка. </param>
		/// <param name="catalogName"> 	Имя справочника. </param>
		///
		/// <returns>  	Объект справочник ссылок. </returns>

		public ICatalog CreateCatalog(IReference reference, string catalogName)
		{
			return CreateCatalog(
				CombGuidHelper.NewGuid(),
				reference,
				catalogName);
		}

		/// <summary>  	Создает новый объект класса Group </summary>
		///
		/// <param name="id">     	Идентификатор. </param>
		/// <param name="catalog">	ССылка на справочник. </param>
		/// <param name="name">   	Имя узла. </param>
		///
		/// <returns>  	Объект узел справочника ссылок. </returns>

		public IGroup CreateGroup(Guid id, ICatalog catalog, string name)
		{
			return CreateGroup(id, catalog, null, name);
		}

		/// <summary>  	Создает новый узел как объект класса IGroup </summary>
		///
		/// <param name="id">        	Идентификатор. </param>
		/// <param name="parentNode">	Родительский узел. </param>
		/// <param name="name">      	Имя для создаваемого объекта. </param>
		///
		/// <returns>  	Объект-узел справочника ссылок. </returns>

		public IGroup CreateGroup(Guid id, IGroup parentNode, string name)
		{
			return CreateGroup(id, null, parentNode, name);
		}

		/// <summary>  	Создает новый объект класса Group </summary>
		///
		/// <param name="catalog">	Ссылка на каталог. </param>
		/// <param name="name">   	Имя создаваемого объекта. </param>
		///
		/// <returns>  	Объект узел справочника ссылок. </returns>

		public IGroup CreateGroup(ICatalog catalog, string name)
		{
			return CreateGroup(CombGuidHelper.NewGuid(), catalog, name);
		}

		/// <summary>  	Создает новый объект класса Group </summary>
		///
		/// <param name="parentNode">	The parent. </param>
		/// <param name="name">      	The name. </param>
		///
		/// <returns>  	Объект узел справочника ссылок. </returns>

		public IGroup CreateGroup(IGroup parentNode, string name)
		{
			return CreateGroup(CombGuidHelper.NewGuid(), parentNode, name);
		}

		/// <summary>  	Создает новый объект классификатора с заданным уникальным идентификатором </summary>
		///
		/// <param name="id">        	Unique identifier. </param>
		/// <param name="group">     	Узел справочника в котором будет создан классификатор. </param>
		/// <param name="name">      	Имя нового классификатора. </param>
		/// <param name="protection">	The protection. </param>
		///
		/// <returns>  	Объект классификатор. </returns>

		public IElement CreateElement(Guid id, IGroup group, string name, byte protection)
		{
			var props = new Dictionary<string, object>
			{
				{ "Id", id },
				{ "OwnerNode", group.Data }
			};
			// The owner node goes into the initial properties, so the element is bound to its
			// group from the moment it is created.
			var elementData = _objectManager.Create<ElementData>(CoreObjectStorageType.Persistent, props);

			var result = ModelObjectsFactory.CreateElement(elementData);
			result.Name = name;
			result.SetProtection(protection);
			// Protection and serial-number flags are set before the mandatory contracts are
			// applied and before the element is registered for change tracking.
			result.SetSerialNumbers(SerialNumbersPackage.SerialNumberFlags.All, false);

			((IMultiGroup)group).RealizeMandatoryContractsFor(result);

			// Both the new element and its group are registered for automatic change tracking,
			// because adding a child also changes the group; the group is passed with false,
			// unlike the element.
			PropertiesModelRegistry.RegisterAutoModifiedObject(result);
			PropertiesModelRegistry.RegisterAutoModifiedObject(group, false);

			return result;
		}

		/// <summary>  	Создает новый объект классификатора </summary>
		///
		/// <param name="group">     	Узел справочника в котором будет создан классификатор. </param>
		/// <param name="name">      	Имя нового классификатора. </param>
		/// <param name="protection">	The protection. </param>
		///
		/// <returns>  	Объект классификатор. </returns>

		public IElement CreateElement(IGroup group, string name, byte protection)
		{
			// This overload uses Guid.NewGuid, while the other create methods use
			// CombGuidHelper.NewGuid.
			return CreateElement(Guid.NewGuid(), group, name, protection);
		}

		/// <summary>  	Создает новый объект класса Catalog с заданным уникальным идентификатором </summary>
		///
		/// <param name="id">          	Идентификатор справочника. </param>
		/// <param name="reference">   	Ссылка. </param>
		/// <param name="catalogName"> 	Имя справочника. </param>
		///
		/// <returns>  	Объект справочник ссылок. </returns>

		public ICatalog CreateCatalog(Guid id, IReference reference, string catalogName)
		{
			var props = new Dictionary<string, object>
			{
				{ "Id", id },
				{ "StandardReference", reference.Data },
				{ "Name", catalogName }
			};
			var catalogData = _objectManager.Create<CatalogData>(CoreObjectStorageType.Persistent, props);

			var result = ModelObjectsFactory.CreateReferenceCatalog(catalogData);
			// The catalog is added to the reference's role entries, so the reference lists it
			// without a reload.
			reference.EnsureRoleEntry(result);

			// A sequence is created keyed by the new catalog's id, so each catalog has its own
			// sequence.
			PropertiesModelRegistry.CommonModelRegistry.CreateSequence(result.Id);
			return result;

		}

		/// <summary>  	Создает новый объект класса Reference </summary>
		///
		/// <param name="name">	Имя для создаваемого объекта. </param>
		///
		/// <returns>  	Объект справочник ссылок. </returns>

		public IReference CreateReference(string name)
		{
			return CreateReference(CombGuidHelper.NewGuid(), name);
		}

		/// <summary>  	Создает новый объект класса Reference с заданным уникальным идентификатором </summary>
		///
		/// <param name="id">  	Идентификатор справочника. </param>
		/// <param name="name">	Имя для создаваемого объекта. </param>
		///
		/// <returns>  	Объект-каталог ссылок. </returns>

		public IReference CreateReference(Guid id, string name)
		{
			var props = new Dictionary<string, object>
			{
				{ "Id", id },
				{ "Name", name }
			};
			var referenceData = _objectManager.Create<ReferenceData>(CoreObjectStorageType.Persistent, props);

			var result = ModelObjectsFactory.CreateStandardReference(referenceData);
			// Unlike catalogs, groups and elements, a reference is passed to
			// InitializeObjectAfterCreation rather than registered for automatic change tracking
			// here.
			PropertiesModelRegistry.InitializeObjectAfterCreation(result);

			return result;
		}

		/// <summary>  	Возвращает ссылку на каталог классификатора данного элемента. </summary>
		///
		/// <param name="item">	Запрошенная позиция. </param>
		///
		/// <returns>  	Возвращается ссылка на каталог классификатора, либо null. </returns>

		public IReference GetStandardReference(IMultiCatalog item)
		{
			// Only ICatalog and IDocumentCatalog carry a reference; any other IMultiCatalog, or
			// null, returns null.
			if (item is ICatalog catalog)
				return catalog.Reference;

			if (item is IDocumentCatalog documentCatalagItem)
				return documentCatalagItem.Reference;
			
			return null;
		}

		/// <summary>  	Возвращает объект класса Element с указанным extra-расположением (например, для 
		/// 			интеграции). </summary>
		///
		/// <param name="location">	Расположение. </param>
		///
		/// <returns>  	The Found Element By Extra Location. </returns>

		public IElement GetClassificationItemByExtraLocation(string location)
		{
			// A null or empty location returns null without a look-up.
			if (string.IsNullOrEmpty(location))
				return null;
			// If no attribute matches, or its owner is not an element, the result is null.
			var result = PropertiesModelRegistry.CommonModelRegistry.GetStringAttribute(ExtraLocationAttribute, location)?.StringAttributeOwner;
			return result as IElement;
		}

		/// <summary>  	Получает элемент из адресной книги по его глобальному уникальному идентификатору </summary>
		///
		/// <param name="id">	Глобальный идентификатор. </param>
		///
		/// <returns>  	Объект классификатора или null, если объект не найден. </returns>

		public IElement GetClassificationItem(Guid id)
		{
			// The look-up is limited to the element runtime class, so an id of another kind of
			// object is not returned as an element.
			return (IElement)GetAbleToHaveIdObject(id, new[] { ElementData.RunTimeClass() });
		}

		/// <summary>  	Создает модельный объект-классификатор по его данным. </summary>
		///
		/// <param name="elementData">	Данные объекта-классификатора. </param>
		///
		/// <returns>  	Объект-классификатор. </returns>

		public IElement GetClassificationItem(IElementData elementData)
		{
			return ModelObjectsFactory.CreateElement(elementData);
		}

		/// <summary>  	Зачитывает из БД объект класса IGroup по идентификатору </summary>
		///
		/// <param name="id">	Идентификатор. </param>
		///
		/// <returns>  	Объект-узел справочника ссылок. </returns>

		public IGroup GetReferenceCatalogNode(Guid id)
		{
			return (IGroup)GetAbleToHaveIdObject(id, new[] { GroupData.RunTimeClass() });
		}

		/// <summary>  	Создает модельный объект-узел справочника по его данным. </summary>
		///
		/// <param name="data">	Данные узла справочника. </param>
		///
		/// <returns>  	Объект-узел справочника. </returns>

		public IGroup GetReferenceCatalogNode(IGroupData data)
		{
			return ModelObjectsFactory.CreateReferenceCatalogNode(data);
		}

		/// <summary>  	Зачитывает из БД объект класса IReferenceCatalog по идентификатору </summary>
		///
		/// <param name="id">	Идентификатор. </param>
		///
		/// <returns>  	Объект-каталог ссылок. </returns>

		public ICatalog GetReferenceCatalog(Guid id)
		{
			return (ICatalog)GetAbleToHaveIdObject(id, new[] { CatalogData.RunTimeClass() });
		}

		/// <summary>  	Создает модельный объект-справочник по его данным. </summary>
		///
		/// <param name="data">	Данные справочника. </param>
		///
		/// <returns>  	Объект-справочник. </returns>

		public ICatalog GetReferenceCatalog(ICatalogData data)
		{
			return ModelObjectsFactory.CreateReferenceCatalog(data);
		}

		/// <summary>  	Get IReference object by id </summary>
		///
		/// <param name="id">	Standard reference id. </param>
		///
		/// <returns>  	Standard reference. </returns>

		public IReference GetStandardReference(Guid id)
		{
			return (IReference)GetAbleToHaveIdObject(id, new[] { ReferenceData.RunTimeClass() });
		}

		/// <summary>  	Создает модельный объект-стандартную ссылку по ее данным </summary>
		///
		/// <param name="data">	Данные ссылки. </param>
		///
		/// <returns>  	Объект-ссылка. </returns>

		public IReference GetStandardReference(IReferenceData data)
		{
			return ModelObjectsFactory.CreateStandardReference(data);
		}

		/// <summary>  	Создает новый объект класса IGroup </summary>
		///
		/// <param name="id">         	Идентификатор. </param>
		/// <param name="catalog">    	Справочник (каталог ссылок). </param>
		/// <param name="parentGroup">	Родительский узел. </param>
		/// <param name="name">       	Имя узла. </param>
		///
		/// <returns>  	Объект-узел справочника ссылок. </returns>

		IGroup CreateGroup(Guid id, ICatalog catalog, IGroup parentGroup, string name)
		{
			// Exactly one of catalog or parentGroup is non-null in the public overloads: a
			// top-level group gets the catalog, a nested group gets the parent and a null catalog.
			var props = new Dictionary<string, object>
			{
				{ "Id", id },
				{ "Catalog", catalog?.Data },
				// A root group is also its catalog's root node (Element.GetRealCatalog reads WhereRootNode).
				{ "WhereRootNode", catalog?.Data },
				{ "ParentNode", parentGroup?.Data }
			};
			var groupData = _objectManager.Create<GroupData>(CoreObjectStorageType.Persistent, props);

			var result = ModelObjectsFactory.CreateReferenceCatalogNode(groupData);
			result.Init(name);

			PropertiesModelRegistry.RegisterAutoModifiedObject(result);
			// A top-level group has no parent to mark as changed; only a nested group's parent is
			// registered with false.
			if (parentGroup != null)
				PropertiesModelRegistry.RegisterAutoModifiedObject(parentGroup, false);

			return result;
		}

		/// <summary>  	Создает модельный объект по его атрибуту - глобальному уникальному идентификатору.
		/// 			Сначала среди уже извлеченных объектов классификаторов этот метод ищет объект, у
		/// 			которого уже есть искомый уникальный идентификатор. Затем перебирает вновь созданные
		/// 			классификаторы. Затем, среди всех элементов классификаторов производит поиск
		/// 			искомого классификатора, выполняя запрос в БД, требуя от поставщика данных БД
		/// 			возвращения значения искомого атрибута. </summary>
		///
		/// <param name="uniqueId">	Уникальный идентификатор. </param>
		///
		/// <returns>  	Возвращает классификатор. </returns>

		public IElement GetClassificationItemByUniqueId(string uniqueId)
		{
			// A null or empty unique id returns null without querying anything.
			if (string.IsNullOrEmpty(uniqueId))
				return null;

			var runtimeClassElementData = ElementData.RunTimeClass();

			// Look-up runs from cheapest to costliest: objects already fetched, then objects
			// created in this session and not yet stored, then a database search. Objects created
			// in this session may not be visible to the search yet, so the second step is needed.
			var result = _objectManager.GetFetchedObjects(
				runtimeClassElementData,
				DataObjectLoadType.RaiseIfNotFetched)
				.Select(ModelObjectsFactory.Create)
				.OfType<IElement>()
				.FirstOrDefault(t => t.UniqueId == uniqueId);

			if (result != null)
				return result;

			result = _objectManager
				.GetCreatedObjects<ElementData>(_ => true)
				.Select(ModelObjectsFactory.Create)
				.OfType<IElement>()
				.FirstOrDefault(t => t.UniqueId == uniqueId);

			if (result != null)
				return result;

			IStringPropertyDefinition uniqueIdPropDef = PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.UniqueIdPropDef;
			// The search is asked for one result; the scope is disposed when the method returns,
			// so results are read before that.
			using var scope = PropertiesModelRegistry.SearchPackageRegistry.SearchObjects(
				PropertiesModelRegistry.ConceptsPackageRegistry.ElementConcept,
				uniqueIdPropDef,
				null,
				1,
				1,
				new StringPropertyValueProxy((string)uniqueId, PropertiesModelRegistry.CommonModelRegistry, null),
				false);

			// The unique id is checked again on each result, so a property owner that is not an
			// element, or whose id differs, gives null instead of a wrong item.
			return scope.Search<IElement>(new Scopes.ScopeTemporaryCacheInformation()).Select(t => t.PropertyOwner).OfType<IElement>().FirstOrDefault(t => t.UniqueId == uniqueId);
		}
	}
}
