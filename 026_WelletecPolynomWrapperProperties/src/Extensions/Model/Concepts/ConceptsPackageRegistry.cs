namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
	using System;
	using System.Text;
	using System.Linq;
	using System.Collections;
	using System.Collections.Generic;
	using Welletec.Polynom.Common.Helpers;
	using Welletec.Polynom.Common.Hashes;
	using Welletec.Polynom.Engine.Common.Identificable;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Common.Search;
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Core.Entity.Search;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.DataLayer;
	using Welletec.Polynom.Engine.Extensions;
	using Welletec.Polynom.Engine.Runtimemodel;
	using Welletec.Polynom.Engine.Runtimemodel.Classes;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
	using PropertiesModelDeployer = Deployment.PropertiesModelDeployer;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;

	/// <summary>
	/// Обертка метамодели понятий.
	/// </summary>
	public class ConceptsPackageRegistry : ModelRegistry
		, IConceptsPackageRegistry
	{

		#region ConceptCodeAttribute
		/// <summary>
		/// Имя модельного атрибута кода -  <see cref="IModelRegistry.GetStringAttribute(String, String)"/>, <see cref="IModelRegistry.GetStringAttributes(String, String)"/>
		/// Должно вычисляться из родительского понятия:
		/// В глобальном = "Concept.Code"
		/// В не глобальном = "Concept.Code" + "[" + SuperConcept.ID + "]"
		/// GetConceptCodeAttribute
		/// Также наследуемые понятия кодификации
		/// </summary>
		public const String ConceptCodeAttribute = "Concept.Code";
		#endregion ConceptCodeAttribute

		#region Fields
		/// <summary>
		/// Завод оберток коллекций.
		/// </summary>
		private readonly IMembersFactory _collectionWrappersFactory;
		/// <summary>
		/// Все понятия.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IConcept>> _allConceptsMember;
		private IPropertiesModelRegistry _registry;
		/// <summary>
		/// Принадлежит.
		/// </summary>
		private IConcept _ownConcept;
		/// <summary>
		/// Источник вшитых в код стандартных понятий.
		/// </summary>
		private IBuiltinConceptsSource _builtinConceptsSource;
		#endregion Fields

		#region .Ctors
		public ConceptsPackageRegistry(
			IConceptsPackageFactory modelObjectsFactory,
			IMembersFactory collectionWrappersFactory,
			ICoreObjectManager objectManager)
			: base(modelObjectsFactory, objectManager)
		{
			_collectionWrappersFactory = collectionWrappersFactory;
			ModelObjectsFactory = modelObjectsFactory;
		}

		/// <summary>
		/// This must be called before any member that uses _registry, including the built-in
		/// concept cache and code lookups.
		/// </summary>
		public void Init(IPropertiesModelRegistry registry)
		{
			_registry = registry;
		}

		#endregion.Ctors

		/// <summary>
		/// Все понятия.
		/// </summary>
		public IModelCollection<IConcept> AllConcepts
		{
			get
			{
				// The collection member is kept through a weak reference and rebuilt on demand if
				// it has been collected.
				return _collectionWrappersFactory.EnsureStoredCollectionMember(
					 ref _allConceptsMember, _objectManager.AllInstances<IConceptData>(), this, "AllConcepts").Collection;
			}
		}

		/// <summary>
		/// Менеджер понятий.
		/// </summary>
		public IConceptManager ConceptManager
		{
			get
			{
				// A new manager wrapper is created on every read, around the single
				// ConceptManagerData instance.
				return this.ModelObjectsFactory.CreateConceptManager(_objectManager.Instance<ConceptManagerData>());
			}
		}

		public IConcept CreateRootConcept(Guid id, String name)
		{
			return this.CreateConcept(null, id, name);
		}

		public IConcept CreateRootConcept(String name)
		{
			return this.CreateConcept(null, CombGuidHelper.NewGuid(), name);
		}

		/// <summary>
		/// Создать понятие.
		/// </summary>
		/// <param name="superConcept">Понятие-родитель.</param>
		/// <param name="id">Id.</param>
		/// <param name="name">Имя.</param>
		/// <param name="code">Код Id-генерации при загрузке модели.</param>
		/// <returns>Кодификация.</returns>
		public IConcept CreateConcept(IConcept superConcept, Guid id, String name, String code = null)
		{
			// Subscriptions stay frozen while the data object is created and its parent and code
			// are set, so the concept is complete before subscribers react. The finally block
			// unfreezes them even if creation throws.
			_objectManager.SubscriptionsManager.Freeze();
			try
			{
				IDictionary<String, Object> attributes = new Dictionary<String, Object>()
				{
					{"Id", id},
					{"Name", name},
					{"SuperConcept", superConcept?.Data}
				};
				IConceptData data = _objectManager.Create<ConceptData>(CoreObjectStorageType.Persistent, (Dictionary<String, Object>)attributes);
				IConcept concept = this.ModelObjectsFactory.CreateConcept(data);
				// SuperConcept is set through the wrapper as well as through the data attribute,
				// so any logic in the wrapper setter also runs.
				concept.SuperConcept = superConcept;

				// A blank or whitespace-only code is ignored, and the concept is left without one.
				if (!string.IsNullOrWhiteSpace(code))
				{
					concept.Code = code;
				}

				return concept;
			}
			finally
			{
				_objectManager.SubscriptionsManager.Unfreeze();
			}
		}

		public IConcept CreateConcept(IConcept superConcept, String name, String code = null)
		{
			return this.CreateConcept(superConcept, CombGuidHelper.NewGuid(), name, code);
		}

		/// <summary>
		/// Создать понятие.
		/// </summary>
		/// <param name="id">Id.</param>
		/// <param name="name">Имя.</param>
		/// <param name="code">Код Id-генерации при загрузке модели.</param>
		/// <returns>Кодификация.</returns>
		public IConcept CreateConcept(Guid id, String name, String code = null)
		{
			return this.CreateConcept(null, id, name, code);
		}
		public IConcept CreateConcept(String name, String code = null)
		{
			return this.CreateConcept(null, name, code);
		}

		/// <summary>
		/// Принадлежит.
		/// </summary>
		public IConcept OwnConcept
		{
			get
			{
				// The own concept is resolved once and then kept for the lifetime of this
				// registry. A null result is not cached, so the lookup is retried on the next
				// call.
				return _ownConcept ?? (_ownConcept = GetConcept(PropertiesModelDeployer.Concepts.OwnId));
			}
		}

		#region Built-in Concepts
		/// <summary>
		/// Элемент классификатора.
		/// </summary>
		public IConcept ElementConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ClassificationItemId);
			}
		}
		/// <summary>
		/// Документ.
		/// </summary>
		public IConcept DocumentConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.DocumentId);
			}
		}
		/// <summary>
		/// Файл.
		/// </summary>
		public IConcept FileConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.FileId);
			}
		}
		/// <summary>
		/// Вид.
		/// </summary>
		public IConcept ViewpointConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ViewpointId);
			}
		}
		/// <summary>
		/// Тематика.
		/// </summary>
		public IConcept GroupConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ClassificationGroupId);
			}
		}
		/// <summary>
		/// Применимость.
		/// </summary>
		public IConcept ApplicabilityConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ApplicabilityId);
			}
		}
		/// <summary>
		/// Наименование и описание элемента.
		/// </summary>
		public IConcept NameAndDescriptionConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.NameAndDescriptionId);
			}
		}
		/// <summary>
		/// Параметры библиотечного компонента.
		/// </summary>
		public IConcept PartLibComponentLibConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibComponentLibId);
			}
		}
		/// <summary>
		/// Код.
		/// </summary>
		public IConcept CodeConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.CodeId);
			}
		}
		/// <summary>
		/// Материалы (Сортамент).
		/// </summary>
		public IConcept MaterialsConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.MaterialsId);
			}
		}
		/// <summary>
		/// Примеры сортамента.
		/// </summary>
		public IConcept SortamentExemplarsConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.SortamentExemplarsId);
			}
		}
		/// <summary>
		/// Детали чертежа.
		/// </summary>
		public IConcept PartLibConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibId);
			}
		}
		/// <summary>
		/// Детали. Библиотечный компонент.
		/// </summary>
		public IConcept PartLibComponentConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibComponentId);
			}
		}
		/// <summary>
		/// Детали. Деталь.
		/// </summary>
		public IConcept PartLibPartConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibPartId);
			}
		}
		/// <summary>
		/// Детали. Элемент детали.
		/// </summary>
		public IConcept PartLibElementConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibElementId);
			}
		}
		/// <summary>
		/// Детали. Масса.
		/// </summary>
		public IConcept PartLibMassConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibMassId);
			}
		}
		/// <summary>
		/// Детали. Материал.
		/// </summary>
		public IConcept PartLibMaterialConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibMaterialId);
			}
		}
		/// <summary>
		/// Детали. Метод.
		/// </summary>
		public IConcept PartLibMethodConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibMethodId);
			}
		}
		/// <summary>
		/// Детали. Представление детали.
		/// </summary>
		public IConcept PartLibPresentationConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibPresentationId);
			}
		}
		/// <summary>
		/// Детали. Покрытия.
		/// </summary>
		public IConcept PartLibCoatingConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibCoatingId);
			}
		}
		/// <summary>
		/// Детали. Представление библиотечного компонента.
		/// </summary>
		public IConcept PartLibComponentPresentationConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibComponentPresentationId);
			}
		}
		/// <summary>
		/// Детали. СПЦ по разделам.
		/// </summary>
		public IConcept PartLibSpcSectionConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibSpcSectionId);
			}
		}
		/// <summary>
		/// Детали. Точки привязки.
		/// </summary>
		public IConcept PartLibHotSpotsConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibHotSpotsId);
			}
		}
		/// <summary>
		/// Детали. 1. Фигура.
		/// </summary>
		public IConcept PartLibHotSpot1Concept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibHotSpot1Id);
			}
		}
		/// <summary>
		/// Детали. 2. Способ привязки.
		/// </summary>
		public IConcept PartLibHotSpot2Concept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibHotSpot2Id);
			}
		}
		/// <summary>
		/// Детали. 3. Атрибут.
		/// </summary>
		public IConcept PartLibHotSpot3Concept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.PartLibHotSpot3Id);
			}
		}
		/// <summary>
		/// Производители и поставщики.
		/// </summary>
		public IConcept ManufacturersSuppliersConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ManufacturersSuppliersId);
			}
		}
		/// <summary>
		/// Производитель.
		/// </summary>
		public IConcept ManufacturerConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ManufacturerId);
			}
		}
		/// <summary>
		/// Производитель/поставщик.
		/// </summary>
		public IConcept ProductManufacturerSupplierConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ProductManufacturerSupplierId);
			}
		}
		/// <summary>
		/// Интеграция.
		/// </summary>
		public IConcept IntegrationConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.IntegrationId);
			}
		}
		/// <summary>
		/// Ссылка на 1С.
		/// </summary>
		public IConcept LinkTo1CConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.LinkTo1CId);
			}
		}
		/// <summary>
		/// Внешние объекты.
		/// </summary>
		public IConcept ExternalObjectsConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.ExternalObjectsId);
			}
		}
		/// <summary>
		/// Loodsman.
		/// </summary>
		public IConcept LoodsmanConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.LoodsmanId);
			}
		}
		/// <summary>
		/// Loodsman: Документы.
		/// </summary>
		public IConcept LoodsmanDocsConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.LoodsmanDocsId);
			}
		}
		/// <summary>
		/// Классы стандартных деталей.
		/// </summary>
		public IConcept StandardPartClassesConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.StandardPartClassesId);
			}
		}
		/// <summary>
		/// Эталонная запись (Завод фабрики динамических значений).
		/// </summary>
		public IConcept DynamicValueElementFactoryTableRowConcept
		{
			get
			{
				return GetConcept(PropertiesModelDeployer.Concepts.DynamicValueElementFactoryTableRowId);
			}
		}
		#endregion Build-in Concepts

		public IConceptsPackageFactory ModelObjectsFactory { get; }

		/// <summary>
		/// Получить вшитые в код понятия для файла.
		/// </summary>
		/// <returns>Вшитые в код понятия для файла.</returns>
		public IList<IConcept> GetFileBuiltinConcepts()
		{
			return this.FileConcept.SelfAndAllSuperConcepts.ToList();
		}
		/// <summary>
		/// Получить вшитые в код понятия для документа.
		/// </summary>
		/// <returns>Вшитые в код понятия для документа.</returns>
		public IList<IConcept> GetDocumentBuiltinConcepts()
		{
			// Documents, classification items and groups also get the applicability concept
			// appended after their own hierarchy; files and viewpoints do not.
			List<IConcept> concepts = this.DocumentConcept.SelfAndAllSuperConcepts.ToList();
			concepts.Add(this.ApplicabilityConcept);
			return concepts;
		}
		/// <summary>
		/// Получить вшитые в код понятия для элемента классификатора.
		/// </summary>
		/// <returns>Вшитые в код понятия для элемента классификатора.</returns>
		public IList<IConcept> GetClassificationItemBuiltinConcepts()
		{
			List<IConcept> concepts = this.ElementConcept.SelfAndAllSuperConcepts.ToList();
			concepts.Add(this.ApplicabilityConcept);
			return concepts;
		}
		/// <summary>
		/// Получить вшитые в код понятия для вида.
		/// </summary>
		/// <returns>Вшитые в код понятия для вида.</returns>
		public IList<IConcept> GetViewpointBuiltinConcepts()
		{
			return this.ViewpointConcept.SelfAndAllSuperConcepts.ToList();
		}
		/// <summary>
		/// Получить вшитые в код понятия для тематики.
		/// </summary>
		/// <returns>Вшитые в код понятия для тематики.</returns>
		public IList<IConcept> GetReferenceCatalogNodeBuiltinConcepts()
		{
			List<IConcept> concepts = this.GroupConcept.SelfAndAllSuperConcepts.ToList();
			concepts.Add(this.ApplicabilityConcept);
			return concepts;
		}

		/// <summary>
		/// Установить источник вшитых в код понятий.
		/// </summary>
		/// <param name="builtinConceptsSource">Источник вшитых в код понятий.</param>
		public void SetBuiltinConceptsSource(IBuiltinConceptsSource builtinConceptsSource)
		{
			// The lock object is shared with GetBuiltinConcepts. Lists that are already cached are
			// not rebuilt when the source changes.
			lock (_objectManager.EnsureWrappersData(_registry).BuiltInConceptsLocker)
			{
				_builtinConceptsSource = builtinConceptsSource;
			}
		}

		/// <summary>
		/// Получить вшитые в код понятия для соответствующего класса.
		/// </summary>
		/// <param name="classId">Идентификатор класса в рантайм модели.</param>
		/// <returns>Вшитые в код понятия.</returns>
		public IList<IConcept> GetBuiltinConcepts(int classId)
		{
			// The cache of built-in concepts per class is shared through the wrappers data for
			// _registry, and its lock also guards _builtinConceptsSource, so reads and the source
			// swap in SetBuiltinConceptsSource do not interleave.
			IWrappersData wrappersData = _objectManager.EnsureWrappersData(_registry);
			lock (wrappersData.BuiltInConceptsLocker)
			{
				IList<IConcept> buildInConcepts = (IList<IConcept>)wrappersData.BuildInConcepts.Get(classId);
				if (buildInConcepts != null) return buildInConcepts;

				// The order of checks matters: the five built-in class kinds always win over the
				// pluggable source, and the source is consulted only for other classes. A class
				// with neither gets an empty array, which is also cached.
				if (GetIsFile(classId)) buildInConcepts = GetFileBuiltinConcepts();
				else if (GetIsDocument(classId)) buildInConcepts = GetDocumentBuiltinConcepts();
				else if (GetIsElement(classId)) buildInConcepts = GetClassificationItemBuiltinConcepts();
				else if (GetIsViewpoint(classId)) buildInConcepts = GetViewpointBuiltinConcepts();
				else if (GetIsGroup(classId)) buildInConcepts = GetReferenceCatalogNodeBuiltinConcepts();
				else if (_builtinConceptsSource != null) buildInConcepts = _builtinConceptsSource.GetBuiltinConcepts(classId);
				else buildInConcepts = Array.Empty<IConcept>();

				// GetOrCreate stores the computed list under the lock. The value just built is
				// returned, so later calls get the cached instance.
				wrappersData.BuildInConcepts.GetOrCreate(classId, () => buildInConcepts);
				return buildInConcepts;
			}
		}

		/// <summary>
		/// Произвести предварительное чтение контрактов со свойствами.
		/// </summary>
		/// <param name="contracts">Контракты.</param>
		public void PrefetchContractPropertySources(List<IContract> contracts)
		{
			// An empty list returns early. The prefetch steps run in order: property sources are
			// loaded first, because the property-source list below is read from the contracts.
			if (contracts.Count == 0) return;

			IContractData[] contractDatas = contracts.Select(contract => contract.Data).ToArray();
			PrefetchPropertySources(contractDatas);
			PrefetchCustomizedPropertySources(contractDatas);

			// As in the concept overload, sources without a PropertySource are skipped.
			List<IPropertySourceData> propertySoureDatas = contracts.SelectMany(t => t.ContractPropertySources).Where(source => source.PropertySource != null).Select(source => source.PropertySource.Data).ToList();
			PrefetchPropertyDefinitions(propertySoureDatas);
			PrefetchSelfContractPropertySources(contractDatas);
			PrefetchPropDefStringAttributes(propertySoureDatas);
		}

		/// <summary>
		/// Произвести предварительное чтение понятий со свойствами.
		/// </summary>
		/// <param name="concepts">Понятий.</param>
		public void PrefetchConceptPropertySources(List<IConcept> concepts)
		{
			if (concepts.Count == 0) return;
			// The concept data is passed to the same contract prefetch helpers, since these
			// helpers take IContractData.
			IConceptData[] contractDatas = concepts.Select(contract => contract.Data).ToArray();
			PrefetchPropertySources(contractDatas);
			PrefetchCustomizedPropertySources(contractDatas);

			// Sources without a PropertySource are filtered out so that only real data objects go
			// to the prefetch calls.
			List<IPropertySourceData> propertySoureDatas = concepts.
				SelectMany(t => t.StoredContractPropertySources).
				Where(source => source.PropertySource != null).
				Select(source => source.PropertySource.Data).ToList();
			PrefetchPropertyDefinitions(propertySoureDatas);
			PrefetchSelfContractPropertySources(contractDatas);
			PrefetchPropDefStringAttributes(propertySoureDatas);
		}

		/// <summary>
		/// Получить настройки настройки понятий (и подчиненных понятий), сохраненные напрямую в понятии (по абсолютному коду).
		/// </summary>
		/// <param name="absoluteCode">Абсолютный код понятия (и подчиненных понятий).</param>
		/// <returns>Настройка понятий.</returns>
		public IConceptPropertySource GetConceptPropertySourceByAbsoluteCode(string absoluteCode)
		{
			// A null or empty code returns null before any hashing, so the empty string is never
			// looked up.
			if (string.IsNullOrEmpty(absoluteCode))
			{
				return null;
			}

			// The same hash-then-compare scheme is used as in GetConceptByAbsoluteCode, with the
			// AbsCodeHash index of ConceptPropertySourceData.
			int hashCode = Fnv1A.ComputeHash32(Encoding.UTF8.GetBytes(absoluteCode));
			IRunTimeIndex index = ConceptPropertySourceData.RunTimeClass().GetIndex(ConceptPropertySourceData.AttributeAbsCodeHash);
			IEnumerable<CoreObjectIdentifier> identifiers = _objectManager.FindByIndex(index, new object[] { hashCode });
			// Hash collisions are expected, so candidates whose AbsoluteCode differs from the
			// requested one are dropped here.
			List<ConceptPropertySourceData> linearList = _objectManager.GetObjects(identifiers, DataObjectLoadType.ForWrite)
				.OfType<ConceptPropertySourceData>().Where(t => t.AbsoluteCode == absoluteCode).ToList();
			if (linearList.Count > 0)
			{
				return ModelObjectsFactory.CreateConceptPropertySource(linearList.First());
			}

			IEnumerable<ConceptPropertySourceData> datas = _objectManager
				.Select(typeof(ConceptPropertySourceData))
				.Where(typeof(ConceptPropertySourceData), "AbsCodeHash", ComparisonMethod.Equal, hashCode)
				.Where(typeof(ConceptPropertySourceData), "AbsoluteCode", ComparisonMethod.Equal, absoluteCode)
				.Execute<ConceptPropertySourceData>(DataObjectLoadType.ForWrite);

			// If nothing is found, null goes to CreateConceptPropertySource, as in the concept
			// lookup.
			return ModelObjectsFactory.CreateConceptPropertySource(datas.FirstOrDefault(t => t.AbsoluteCode == absoluteCode));
		}

		/// <summary>
		/// Произвести предварительное чтение контрактов со свойствами.
		/// </summary>
		/// <param name="contracts">Контракты.</param>
		public void PrefetchPropertySources(ICollection<IContract> contracts)
		{
			if (contracts.Count == 0) return;
			PrefetchPropertySources(contracts.Select(concept => concept.Data).ToArray());
		}

		/// <summary>
		/// Произвести предварительное чтение контрактов со свойствами.
		/// </summary>
		/// <param name="contracts">Контракты.</param>
		public void PrefetchCustomizedPropertySources(ICollection<IContract> contracts)
		{
			if (contracts.Count == 0) return;
			PrefetchCustomizedPropertySources(contracts.Select(concept => concept.Data).ToArray());
		}

		/// <summary>
		/// Произвести предварительное чтение определений свойства.
		/// </summary>
		/// <param name="propertySources">Источники свойств.</param>
		public void PrefetchPropertyDefinitions(ICollection<IPropertySource> propertySources)
		{
			if (propertySources.Count == 0) return;
			PrefetchPropertyDefinitions(propertySources.Select(source => source.Data).ToArray());
		}

		/// <summary>
		/// Произвести предварительное чтения собственный перечней источников свойств.
		/// </summary>
		/// <param name="contracts">Контракты.</param>
		public void PrefetchSelfContractPropertySources(ICollection<IContract> contracts)
		{
			if (contracts.Count == 0) return;
			PrefetchSelfContractPropertySources(contracts.Select(contract => contract.Data).ToArray());
		}

		public void PrefetchPropDefStringAttributes(ICollection<IPropertySource> propertySources)
		{
			if (propertySources.Count == 0) return;
			PrefetchPropDefStringAttributes(propertySources.Select(source => source.Data).ToArray());
		}

		/// <summary>
		/// Произвести предварительное чтение назначенных понятий элементам структуры.
		/// </summary>
		/// <param name="scopeItems">Элементы структуры.</param>
		public void PrefetchAssignedConcepts(ICollection<IPropertyOwnerScopeItem> scopeItems)
		{
			if (scopeItems.Count == 0) return;
			// Owners are grouped by runtime type so that each type's role is fetched in one bulk
			// call. Types other than element, document and viewpoint are not prefetched.
			foreach (IGrouping<short, IPropertyOwnerScopeItem> grouping in scopeItems.GroupBy(t => t.TypeId))
			{
				if (grouping.Key == ElementData.RunTimeClass().TypeId)
				{
					var elementDatas = new List<ElementData>(grouping.Select(t => t.PropertyOwner.Data).Cast<ElementData>());
					_objectManager.FetchRoleObjects(elementDatas, ElementData.RoleRealizedContract, DataObjectLoadType.ForRead);
				}
				else if (grouping.Key == DocumentData.RunTimeClass().TypeId)
				{
					var documentDatas = new List<DocumentData>(grouping.Select(t => t.PropertyOwner.Data).Cast<DocumentData>());
					_objectManager.FetchRoleObjects(documentDatas, DocumentData.RoleRealizedContract, DataObjectLoadType.ForRead);
				}
				else if (grouping.Key == ViewpointData.RunTimeClass().TypeId)
				{
					var viewpointDatas = new List<ViewpointData>(grouping.Select(t => t.PropertyOwner.Data).Cast<ViewpointData>());
					_objectManager.FetchRoleObjects(viewpointDatas, ViewpointData.RoleRealizedContract, DataObjectLoadType.ForRead);
				}
			}
		}

		/// <summary>
		/// Произвести предварительное чтение полностью назначенных понятий элементам структуры.
		/// </summary>
		/// <param name="scopeItems">Элементы структуры.</param>
		public void PrefetchAppointedConcepts(ICollection<IPropertyOwnerScopeItem> scopeItems)
		{
			if (scopeItems.Count == 0) return;
			foreach (var grouping in scopeItems.GroupBy(t => t.TypeId))
			{
				if (grouping.Key == ElementData.RunTimeClass().TypeId)
				{
					var elementDatas = new List<ElementData>(grouping.Select(t => t.PropertyOwner.Data).Cast<ElementData>());
					// This is a lazy sequence; it is enumerated only after the owner and catalogue
					// node roles are fetched, so ParentGroups reads from the cache.
					IEnumerable<IElement> elements = elementDatas.Select(data => _registry.StandardReferencesPackageRegistry.ModelObjectsFactory.CreateElement(data));
					_objectManager.FetchRoleObjects(elementDatas, ElementData.RoleOwnerNode, DataObjectLoadType.ForRead);
					_objectManager.FetchRoleObjects(elementDatas, ElementData.RoleMultiCatalogNode, DataObjectLoadType.ForRead);
					// Parent groups are collected after both node roles are loaded, and then their
					// appointed-concept roles are fetched in bulk.
					List<IMultiGroupData> multiGroupDatas = elements.SelectMany(t => t.ParentGroups.Select(node => node.Data)).ToList();
					_objectManager.FetchRoleObjects(multiGroupDatas, GroupData.RoleCustomizedAppointedConcept, DataObjectLoadType.ForWrite);
					_objectManager.FetchRoleObjects(multiGroupDatas, GroupData.RoleOverlappedAppointedConceptData, DataObjectLoadType.ForWrite);
				}
				else if (grouping.Key == DocumentData.RunTimeClass().TypeId)
				{
					var documentDatas = new List<DocumentData>(grouping.Select(t => t.PropertyOwner.Data).Cast<DocumentData>());
					_objectManager.FetchRoleObjects(documentDatas, DocumentData.RoleOwnerNode, DataObjectLoadType.ForRead);
					_objectManager.FetchRoleObjects(documentDatas, DocumentData.RoleMultiCatalogNode, DataObjectLoadType.ForRead);
					List<IMultiGroupData> multiGroupDatas = 
						documentDatas.Select(_registry.DocumentsPackageRegistry.ModelObjectsFactory.CreateDocument).SelectMany(t => t.ParentGroups.Select(node => node.Data)).ToList();
					_objectManager.FetchRoleObjects(multiGroupDatas, DocumentGroupData.RoleCustomizedAppointedConcept, DataObjectLoadType.ForWrite);
					_objectManager.FetchRoleObjects(multiGroupDatas, DocumentGroupData.RoleOverlappedAppointedConceptData, DataObjectLoadType.ForWrite);
				}
				else if (grouping.Key == ViewpointData.RunTimeClass().TypeId)
				{
					var viewpointDatas = new List<IViewpointData>(grouping.Select(t => t.PropertyOwner.Data).Cast<IViewpointData>());
					_objectManager.FetchRoleObjects(viewpointDatas, ViewpointData.RoleOwnerNode, DataObjectLoadType.ForRead);
					// Each viewpoint has a single owner group, loaded just above; those groups
					// carry the appointed concepts.
					List<IViewpointGroupData> viewpointGroups = viewpointDatas.Select(t => t.OwnerNode).ToList();
					_objectManager.FetchRoleObjects(viewpointGroups, ViewpointGroupData.RoleCustomizedAppointedConcept, DataObjectLoadType.ForWrite);
					_objectManager.FetchRoleObjects(viewpointGroups, ViewpointGroupData.RoleOverlappedAppointedConceptData, DataObjectLoadType.ForWrite);
				}
			}
		}

		/// <summary>
		/// Произвести предварительное чтение собственных свойств.
		/// </summary>
		/// <param name="scopeItems">Элементы структуры.</param>
		public void PrefetchOwnProperties(ICollection<IPropertyOwnerScopeItem> scopeItems)
		{
			if (scopeItems.Count == 0) return;
			foreach (var grouping in scopeItems.GroupBy(t => t.TypeId))
			{
				if (grouping.Key == ElementData.RunTimeClass().TypeId)
				{
					var datas = new List<IElementData>(grouping.Select(t => t.PropertyOwner.Data).Cast<IElementData>());
					_objectManager.FetchRoleObjects(datas, ElementData.RolePropDef, DataObjectLoadType.ForRead);
				}
				else if (grouping.Key == DocumentData.RunTimeClass().TypeId)
				{
					var datas = new List<IDocumentData>(grouping.Select(t => t.PropertyOwner.Data).Cast<IDocumentData>());
					_objectManager.FetchRoleObjects(datas, DocumentData.RolePropDef, DataObjectLoadType.ForRead);
				}
				else if (grouping.Key == ViewpointData.RunTimeClass().TypeId)
				{
					var datas = new List<IViewpointData>(grouping.Select(t => t.PropertyOwner.Data).Cast<IViewpointData>());
					_objectManager.FetchRoleObjects(datas, ViewpointData.RolePropDef, DataObjectLoadType.ForRead);
				}
			}
		}

		/// <summary>
		/// Заполнить кэш дочерними понятиями (без дескрипторов).
		/// </summary>
		public void FetchAllSubConcepts(IConcept concept)
		{
			_objectManager.FetchRoleObjects(new[] { concept.Data }, ConceptData.RoleAllSubConcepts, DataObjectLoadType.ForRead);
		}

		/// <summary>
		/// Заполнить кэш родительскими понятиями (без дескрипторов).
		/// </summary>
		public void FetchAllSuperConcepts(IConcept concept)
		{
			FetchAllSuperConcepts(new[] { concept });
		}

		/// <summary>
		/// Заполнить кэш родительскими понятиями (без дескрипторов) для набора понятий.
		/// </summary>
		public void FetchAllSuperConcepts(IEnumerable<IConcept> concepts)
		{
			_objectManager.FetchRoleObjects(concepts.Select(concept => concept.Data), ConceptData.RoleAllSuperConcepts, DataObjectLoadType.ForRead);
		}

		/// <summary>
		/// Найти понятие по коду (может вернуть понятие неодназначно).
		/// </summary>
		/// <param name="code">Код.</param>
		/// <returns>Понятие.</returns>
		public IConcept GetConceptByCode(String code)
		{
			// This searches the global code attribute, which may match several owners; only the
			// first match is returned, so the result can be ambiguous.
			return _registry.CommonModelRegistry.GetStringAttributes(ConceptCodeAttribute, code).FirstOrDefault()?.StringAttributeOwner as IConcept;
		}
		/// <summary>
		/// Найти понятие по коду (вернет понятие, если код найден в границах родительского конкретного SuperConcept).
		/// </summary>
		/// <param name="code">Код.</param>
		/// <param name="superConcept">Конкретный родительский SuperConcept.</param>
		/// <returns>Понятие.</returns>
		public IConcept GetConceptByCode(String code, IConcept superConcept)
		{
			// Codes are scoped by parent: the attribute name includes the parent Id, and a null
			// parent falls back to Guid.Empty. For example, with parent Id 1234…, the name is
			// "Concept.Code[1234…]".
			return _registry.CommonModelRegistry.GetStringAttribute(GetConceptCodeAttribute(superConcept?.Id ?? Guid.Empty), code)?.StringAttributeOwner as IConcept;
		}

		/// <summary>
		/// Получить строковой код ТОЛЬКО атрибута для ограничит получение IStringAttributes только инстансов ОДНОГО родительского понятия.
		/// Не годится для GetConceptByCode, но можно использовать для GetConceptByCodePathComposeValue
		/// </summary>
		public String GetConceptCodeAttribute(Guid superConceptId)
		{
			// The "D" format gives the hyphenated 36-character Guid form with no braces, so every
			// caller builds the same attribute name.
			return $"{ConceptCodeAttribute}[{superConceptId:D}]";
		}

		/// <summary>
		/// Разобрать строковую ConceptAbsoluteCode на компоненты через разделитель '::' и вернуть компоненты масива в список.
		/// Могут приходить также CustomerType/Product: <see cref="CodifiedCustomerType"/>, <see cref="CodifiedProduct"/>
		/// </summary>
		/// <param name="absoluteCode">Полный код понятия. Может приходить не только ConceptAbsoluteCode, но с условием, что последние компоненты это ConceptCodePath</param>
		/// <returns>Распаршенный список составляющих кода.</returns>
		public IList<String> ParseConceptAbsoluteCode(String absoluteCode)
		{
			var prefix = CodeableApiObjectBehavior.GetPrefixByTypeStatic(AbleToHaveCodeType.Concept);
			// Components are split on "::", and empty parts from doubled or leading separators are
			// dropped.
			String[] components = absoluteCode.Split(new String[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
			List<String> result = new List<String>(components.Length);
			foreach (String component in components)
			{
				// Collection stops at the first component without the concept prefix. For example,
				// with prefix 'X', "Xa::Xb::Yc::Xd" yields [Xa, Xb]; Xd is not included because it
				// comes after the break.
				if (!component.StartsWith(prefix))
				{
					break;
				}
				result.Add(component);
			}
			return result;
		}
		/// <summary>
		/// Найти конкретное понятие по абсолютному пути кода (вернет понятие, если код найден в границах Code-дерева для этого конкретного SuperConcept).
		/// </summary>
		/// <param name="absoluteCode">Абсолютный код.</param>
		/// <returns>Конкретное понятие.</returns>
		public IConcept GetConceptByAbsoluteCode(String absoluteCode)
		{
			// A null or empty code returns null without touching storage.
			if (string.IsNullOrEmpty(absoluteCode))
            {
				return null;
            }

			// The absolute code is hashed with 32-bit FNV-1a over its UTF-8 bytes and looked up
			// through the AbsCodeHash index first; distinct codes can share a hash, so every match
			// is filtered again by the full AbsoluteCode string.
			int hashCode = Fnv1A.ComputeHash32(Encoding.UTF8.GetBytes(absoluteCode));
			IRunTimeIndex index = ConceptData.RunTimeClass().GetIndex(ConceptData.AttributeAbsCodeHash);
			var identifiers = _objectManager.FindByIndex(index, new object[] { hashCode });
			// Objects already known to the object manager are checked first; only when none of
			// them carries this exact code does the method fall back to a storage query.
			var linearList = _objectManager.GetObjects(identifiers, DataObjectLoadType.ForWrite).OfType<ConceptData>().Where(t => t.AbsoluteCode == absoluteCode).ToList();
			if (linearList.Count > 0) return ModelObjectsFactory.CreateConcept(linearList.First());
			else
			{
				// The query filters on both the hash and the full code, so the hash narrows the
				// search and the string comparison keeps the result exact.
				IEnumerable<ConceptData> datas = _objectManager
					.Select(typeof(ConceptData))
					.Where(typeof(ConceptData), "AbsCodeHash", ComparisonMethod.Equal, hashCode)
					.Where(typeof(ConceptData), "AbsoluteCode", ComparisonMethod.Equal, absoluteCode)
				.Execute<ConceptData>(DataObjectLoadType.ForWrite);
				// When nothing matches, FirstOrDefault yields null and that null is handed to
				// CreateConcept; the result in that case depends on the factory.
				return ModelObjectsFactory.CreateConcept(datas.FirstOrDefault(t => t.AbsoluteCode == absoluteCode));
			}
		}

		/// <summary>
		/// Произвести отбор только понятий верхнего уровня из перечня (аналог <see cref="PrefetchRegistry.GetHighIndependentConcepts"/>).
		/// </summary>
		/// <param name="inputConcepts">Перечень понятий.</param>
		/// <returns>Инстансы понятий верхних уровней, без порядка.</returns>
		public IEnumerable<IConcept> GetHighIndependentConcepts(ICollection<IConcept> inputConcepts)
		{
			// This keeps only the most general concepts from the input. When a concept is a
			// sub-concept of one already kept, it is skipped; when it is more general than a kept
			// one, it takes that slot. For example, for input [B, A], where B is a sub-concept of
			// A, the result is [A]. The scan is quadratic in the size of the result.
			List<IConcept> resultList = new List<IConcept>(inputConcepts.Count);
			foreach (IConcept concept in inputConcepts)
            {
				bool addConcept = true;
				for (int index = 0; index < resultList.Count; index++)
				{
					IConcept nextConceptInList = resultList[index];
					if (nextConceptInList.IsSubFor(concept))
					{
						// Если уже  есть более общий - то пропускаем итерацию
						addConcept = false;
						break;
					}
					else if (concept.IsSubFor(nextConceptInList))
					{
						// У итерации указанное понятие есть более частный случай - вместо частного ставим более общий
						resultList[index] = concept;
						addConcept = false;
						break;
					}
				}

				if (addConcept)
				{
					resultList.Add(concept);
				}
			}

			return resultList;
		}

		public bool IsSpecialConcept(IContract concept)
		{
			// A null contract is never special; otherwise the contract's Id is checked against the
			// deployer's fixed set.
			return concept != null && PropertiesModelDeployer.Concepts.SpecialConcepts.Contains(concept.Id);
		}

		/// <summary>
		/// Получить понятие по Id.
		/// </summary>
		/// <param name="id">Id понятия.</param>
		/// <returns>Понятие.</returns>
		public IConcept GetConcept(Guid id)
		{
			return
				(IConcept)
				GetAbleToHaveIdObject(id, new[] { ConceptData.RunTimeClass() });
		}

		/// <summary>
		/// Получить понятие по данным.
		/// </summary>
		/// <param name="data">Данные понятия.</param>
		/// <returns>Понятие.</returns>
		public IConcept GetConcept(IConceptData data)
		{
			return this.ModelObjectsFactory.CreateConcept(data);
		}

		/// <summary>
		/// Получить настройки настройки понятий (и подчиненных понятий), сохраненные напрямую в понятии.
		/// </summary>
		/// <param name="guid">Guid выбранного понятия.</param>
		/// <returns>Байстраб [Понятие - НП] (непосредственная запись, без иерархии).</returns>
		public IConceptPropertySource GetConceptPropertySource(Guid guid)
		{
			return
				(IConceptPropertySource)
				GetAbleToHaveIdObject(guid, new[] { ConceptPropertySourceData.RunTimeClass() });
		}

		/// <summary>
		/// Получить настройки настройки понятий (и подчиненных понятий), сохраненные напрямую в понятии.
		/// </summary>
		/// <param name="data">Данные настройки понятий (и подчиненных понятий).</param>
		/// <returns>Настройка понятий.</returns>
		public IConceptPropertySource GetConceptPropertySource(IConceptPropertySourceData data)
		{
			return this.ModelObjectsFactory.CreateConceptPropertySource(data);
		}

		public IConceptAppointer GetConceptAppointing(Guid id)
		{
			return
				(IConceptAppointer)
				GetAbleToHaveIdObject(id, IConceptAppointerDataProxy.RunTimeInterface().Implementors);
		}

		public IConceptAppointer GetConceptAppointing(IConceptAppointerData data)
		{
			return (IConceptAppointer)ModelObjectsFactory.Create(data);
		}

		/// <summary>
		/// Создать новую настойки свойств понятий (и подчиненных понятий) для понятия.
		/// </summary>
		/// <param name="concept">Понятие.</param>
		/// <param name="propertySource">Источник свойств.</param>
		/// <returns>Настройка понятий.</returns>
		public IConceptPropertySource CreateConceptPropertySource(IConcept concept, IPropertySource propertySource)
		{
			IDictionary<String, Object> attributes =
				new Dictionary<String, Object>()
				{
					{"Id", Guid.NewGuid()},
					{"PropertySource", propertySource.Data},
					{"Contract", concept.Data}
				};
			ConceptPropertySourceData data =
				_objectManager.Create<ConceptPropertySourceData>(CoreObjectStorageType.Persistent, (Dictionary<String, Object>)attributes);
			return this.ModelObjectsFactory.CreateConceptPropertySource(data);
		}

		/// <summary>
		/// Получить источники свойств понятий.
		/// </summary>
		/// <param name="coreObjectIdentifiers">Идентификаторы соответствующих понятий <see cref="CoreObjectIdentifier"/>.</param>
		/// <returns>Источники свойств понятий.</returns>
		public IEnumerable<IContractPropertySource> GetContractPropertySourcesByIdentifiers(List<CoreObjectIdentifier> coreObjectIdentifiers)
		{
			return _objectManager.GetObjects(coreObjectIdentifiers, DataObjectLoadType.ForWrite)
				.OfType<IContractPropertySourceData>().Select(t => (IContractPropertySource)ModelObjectsFactory.Create(t));
		}

		/// <summary>
		/// Очистить кэш понятий и подчиненных понятий (см. также <see cref="IConcept.ClearSubForAndSuperForCaches"/>).
		/// </summary>
		public void ClearIsSubConceptAndIsSuperConceptCaches()
		{
			// Only concepts already fetched into the object manager have their sub and super
			// caches cleared; nothing is loaded from storage.
			var concepts = _objectManager.GetFetchedObjects(ConceptData.RunTimeClass(), DataObjectLoadType.ForWrite).Cast<IConceptData>()
				.Select(o => ModelObjectsFactory.CreateConcept(o));
			foreach (var conc in concepts)
			{
				conc.ClearSubForAndSuperForCaches();
			}
		}

		#region Private
		#region Built-in Concepts
		private static Boolean GetIsGroup(Int32 classId)
		{
			// Built-in classes are matched by short class id, so classId must be a short class id,
			// not a type id.
			Int16 groupClassId = GroupData.RunTimeClass().ShortClassId;
			return classId == groupClassId;
		}
		private static Boolean GetIsElement(Int32 classId)
		{
			Int16 elementClassId = ElementData.RunTimeClass().ShortClassId;
			return classId == elementClassId;
		}
		private static Boolean GetIsDocument(Int32 classId)
		{
			Int16 docClassId = DocumentData.RunTimeClass().ShortClassId;
			return classId == docClassId;
		}
		private static Boolean GetIsFile(Int32 classId)
		{
			Int16 fileClassId = FileData.RunTimeClass().ShortClassId;
			return classId == fileClassId;
		}
		private static Boolean GetIsViewpoint(Int32 classId)
		{
			Int16 viewpointClassId = ViewpointData.RunTimeClass().ShortClassId;
			return classId == viewpointClassId;
		}
		#endregion Built-in Concepts

		/// <summary>
		/// Произвести предварительное чтение контрактов со свойствами.
		/// </summary>
		/// <param name="contractDatas">Контракты.</param>
		private void PrefetchPropertySources(ICollection<IContractData> contractDatas)
		{
			if (contractDatas.Count == 0) return;
			_objectManager.FetchRoleObjects(contractDatas, IContractDataProxy.RolePropertySources, DataObjectLoadType.ForWrite);
		}

		/// <summary>
		/// Произвести предварительное чтение контрактов со свойствами.
		/// </summary>
		/// <param name="contractDatas">Контракты.</param>
		private void PrefetchCustomizedPropertySources(ICollection<IContractData> contractDatas)
		{
			if (contractDatas.Count == 0) return;
			_objectManager.FetchRoleObjects(contractDatas, IContractDataProxy.RoleContractPropertySources, DataObjectLoadType.ForWrite);
		}

		/// <summary>
		/// Произвести предварительное чтение определений свойства.
		/// </summary>
		/// <param name="propertySourceDatas">Источники свойств.</param>
		private void PrefetchPropertyDefinitions(ICollection<IPropertySourceData> propertySourceDatas)
		{
			if (propertySourceDatas.Count == 0) return;
			_objectManager.FetchRoleObjects(propertySourceDatas,
				PropertySourceData.RolePropertyDefinition, DataObjectLoadType.ForWrite);
		}

		/// <summary>
		/// Произвести предварительное чтения собственный перечней источников свойств.
		/// </summary>
		/// <param name="contractDatas">Контракты.</param>
		private void PrefetchSelfContractPropertySources(ICollection<IContractData> contractDatas)
		{
			if (contractDatas.Count == 0) return;
			_objectManager.FetchRoleObjects(contractDatas, IContractDataProxy.RoleContractPropertySources, DataObjectLoadType.ForWrite);
		}

		private void PrefetchPropDefStringAttributes(ICollection<IPropertySourceData> propertySourceDatas)
		{
			if (propertySourceDatas.Count == 0) return;
			// Property definitions can belong to different runtime classes, each with its own
			// "StringAttributes" role, so they are grouped by concrete type. Null definitions are
			// skipped.
			foreach (IGrouping<Type, IPropertyDefinitionData> grouping in propertySourceDatas.Select(t => t.PropertyDefinition).Where(t => t != null).GroupBy(t => t.GetType()))
			{
				// The role is looked up by name in each class's classifier; the cast assumes that
				// the member is a role.
				IRunTimeRole role = (IRunTimeRole)RunTimeModelManagerFactory.GetRunTimeClassifier(grouping.Key)["StringAttributes"];
				_objectManager.FetchRoleObjects(grouping, role, DataObjectLoadType.ForWrite);
			}
		}
		#endregion Private
	}
}
