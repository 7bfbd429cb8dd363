/*
 * Keeps a full-text word index over contract property values in step with the registry. It tracks
 * the concept manager's indexable sources and feeds index work through a queue to a single
 * low-priority background thread. The constructor queues a full build for every current source.
 * Source-collection events queue additions and removals by diffing against the stored set.
 * Registry refresh events reindex or remove individual values directly on the raising thread. Each
 * queued operation runs with registry updates frozen, and ScopeCache is cleared afterwards. A
 * faulted or disconnected session runs Close, which nulls the registry so the loop stops.
 */
using Polynom.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
	/// <summary>
	/// Управляет реестром полнотекстового поиска. Отслеживает указанные концепцией источники и обновляет индекс слов.
	/// </summary>
	public class FullTextManager: IDisposable
	{
		/// <summary>
		/// Набор идентификаторов источников полнотекстового индекса, которые принял менеджер.
		/// </summary>
		private HashSet<CoreObjectIdentifier> _fullTextSources;


		/// <summary>
		/// Close disposes this after detaching from the registry events; the manager does not
		/// otherwise use it.
		/// </summary>
		private readonly System.IDisposable _realDisposableEntityInsteadRegistry;

		/// <summary>
		/// Менеджер для работы с концепцией.
		/// </summary>
		private IConceptManager _conceptManager;


		/// <summary>
		/// Count of queued operations not yet finished, read by Busy. AddOperation increments it,
		/// and it is decremented only when ExecuteFullTextOperation reaches its end.
		/// </summary>
		private int _operationsCount;

		/// <summary>
		/// Queue from the event handlers and constructor to the single background consumer. Dispose
		/// calls CompleteAdding on it.
		/// </summary>
		private readonly ManagedBlockingCollection<FullTextOperation> _operations = new ManagedBlockingCollection<FullTextOperation>();

		/// <summary>
		/// Кеш областей действия очупепений.
		/// </summary>
		public ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> ScopeCache { get; } = new ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>>(TimeSpan.FromMinutes(5));

		/// <summary>
		/// Enum items keyed by item identifier, filled by DataObjectToString during a bulk build
		/// and emptied when AddContractPropertySourcesOperation ends. Every access is under a lock
		/// on the dictionary itself.
		/// </summary>
		private readonly Dictionary<CoreObjectIdentifier, EnumItem> _enumItems = new Dictionary<CoreObjectIdentifier, EnumItem>();

		private readonly Subscriber _contractPropertySourceChangedHandler;

		private bool _disposed;

		/// <summary>
		/// Refresh packages are filtered to objects of this one class only.
		/// </summary>
		private static readonly HashSet<short> ValidClassIds = new HashSet<short>
		{
			ContractPropValueData.RunTimeClass().ShortClassId
		};
		/// <summary>
		/// Of a modified object's members, only the prop-value role counts. Edits to other members
		/// of the class do not cause reindexing.
		/// </summary>
		private static readonly HashSet<int> ValidMemberIndexes = new HashSet<int>
		{
			ContractPropValueData.RolePropValue.Index,
		};


		/// <summary>
		/// ExecuteFullTextOperation dispatches on this. None does nothing; Close queues it only to
		/// wake the waiting background thread.
		/// </summary>
		private enum FullTextOperationType
		{
			None = 0,
			AddContractPropertySources = 1,
			ChangePropValue = 2,
			RemoveContractPropValue = 3,
			RemoveContractPropertySources = 4,
			PrefetchPropValues = 5,
		}

		/// <summary>
		/// For ChangePropValue, Uids is a pair: the contract prop value identifier first, then its
		/// property value identifier.
		/// </summary>
		private readonly struct FullTextOperation
		{
			public readonly FullTextOperationType OperationType;
			public readonly IReadOnlyList<CoreObjectIdentifier> Uids;

			public FullTextOperation(FullTextOperationType operationType, IReadOnlyList<CoreObjectIdentifier> uids)
			{
				OperationType = operationType;
				Uids = uids;
			}
		}


		/// <summary>
		/// Реестр модели свойств.
		/// </summary>
		public IPropertiesModelRegistry Registry { get; private set; }

		public FullTextManager(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, IDisposable realDisposableEntityInsteadRegistry)
		{
			Registry = registry;
			_realDisposableEntityInsteadRegistry = realDisposableEntityInsteadRegistry;

			// If the table is disabled, the engine gets an empty map and no characters are treated
			// as similar.
			var similarCharacterTable = Registry.StorageModelRegistry.SimilarCharactersTable.UseTable ? Registry.StorageModelRegistry.SimilarCharactersTable.Values : new Dictionary<char, char>();
			Engine = new FullTextSearchEngine(similarCharacterTable);

			_conceptManager = Registry.ConceptsPackageRegistry.ConceptManager;
			_fullTextSources = GetFullTextSources();
			// The full build is queued before the thread starts, so it is the first operation
			// processed.
			AddOperation(new FullTextOperation(FullTextOperationType.AddContractPropertySources, _fullTextSources.ToArray()));


			// Being a background thread, it does not keep the process alive.
			new Thread(BackgroundProcedure) { IsBackground = true, Priority = ThreadPriority.Lowest, Name = "FullTextManager background thread" }.Start();

			Registry.RefreshEvent += ObjectSpaceRefreshHandler;
			Registry.SessionStateChange += ObjectSpaceStateChangedHandler;
			_contractPropertySourceChangedHandler = new Subscriber(subscriptionsManager)
			{
				EventProcessing = ProcessContractPropertySourceCollectionChanged
			};
			_contractPropertySourceChangedHandler.SubscribeTo(_conceptManager.FullTextSources, new SubscriptionInfo(SubscriptionPriority.High));
		}

		/// <summary>
		/// Движок полнотекстового поиска.
		/// </summary>
		protected FullTextSearchEngine Engine { get; }



		/// <summary>
		/// Имеются ли в очереди задачи на обновление индекса полнотекстового поиска.
		/// </summary>
		public bool Busy => _operationsCount > 0;


		/// <summary>
		/// Процент выполнения обновления индекса полнотекстового поиска.
		/// </summary>
		public int Percent { get; private set; }

		/// <summary>
		/// Активен ли менеджер? На время обработки модели хранения неактивен.
		/// </summary>
		public bool IsActive => Registry?.IsActive ?? false;

		/// <summary>
		/// Инициализирован ли полнотекстовый индекс. При первой инициализации может быть долгий процесс вычисления индекса.
		/// </summary>
		public bool Initialized { get; set; }

		private HashSet<CoreObjectIdentifier> GetFullTextSources()
		{
			// Only sources flagged indexable count. Identifiers are returned, so diffs and lookups
			// compare identifiers.
			return new HashSet<CoreObjectIdentifier>(_conceptManager.FullTextSources.Where(t => t.IsIndexable).Select(t => t.Identifier));
		}

		private void InnerObjectSpaceRefreshHandler(object sender, RefreshEventArgs args)
		{
			// A refresh that carries no update package (a reset) has nothing to inspect, so it is skipped.
			if (args.UpdatePackage == null) return;
			var updatePackage = (CoreObjectUpdatePackage)args.UpdatePackage;

			// SelectMany yields the object once per matching member. The Union below removes those
			// repeats and any overlap with created objects.
			var modifiedOneEnds = updatePackage.ModifiedOneEnds
				.Select(classPair => new { classPair, classId = classPair.Key.TypeId })
				.Where(a => ValidClassIds.Contains(a.classId))
				.SelectMany(a => a.classPair.Value,
					(classPair, memberPair) => new { classPair, memberPair })
				.Where(a => ValidMemberIndexes.Contains(a.memberPair.Key))
				.Select(a => a.classPair.classPair.Key);
			var createdObjectIds = updatePackage.CreatedObjects.Where(t => ValidClassIds.Contains(t.TypeId));
			var modifiedObjects = Registry.GetObjects(modifiedOneEnds.Union(createdObjectIds), DataObjectLoadType.Full);
			// This is recomputed on every refresh rather than taken from _fullTextSources.
			var validContractPropSourceIds = GetFullTextSources();
			// Only values whose source is currently indexable are handled. Each group from
			// SplitSequence(1000) is prefetched in one call before its values are reindexed one by
			// one.
			foreach (var modifiedCachedPropValues in modifiedObjects.OfType<ContractPropValue>().Where(t=> validContractPropSourceIds.Contains(((ICoreObject)t.Data).GetMemberReference(ContractPropValueData.RoleContractPropertySource, true))).SplitSequence(1000))
			{
				// Перекэшируем
				PrefetchPropValues(modifiedCachedPropValues.Select(t=>t.Identifier).ToList());
				foreach (var modifiedCachedPropValue in modifiedCachedPropValues)
				{
					// This runs synchronously, not through the queue. The pair matches the layout
					// that ChangePropValueOperation reads.
					ChangePropValueOperation(new[] { modifiedCachedPropValue.Identifier, ((ICoreObject)modifiedCachedPropValue.Data).GetMemberReference(ContractPropValueData.RolePropValue, true) });
				}
			}

			// Deletions are filtered by class only, because deleted objects carry no member
			// information.
			var deletedOneEnds = updatePackage.DeletedObjects
				.Select(classPair => new { classPair, classId = classPair.TypeId })
				.Where(a => ValidClassIds.Contains(a.classId))
				.Select(a => a.classPair).ToList();
			if (deletedOneEnds.Count > 0)
			{
				RemoveContractPropValuesOperation(deletedOneEnds);
			}
		}

		/// <summary>
		/// Errors are logged and swallowed, so they do not propagate out of the registry's refresh
		/// event.
		/// </summary>
		private void ObjectSpaceRefreshHandler(object sender, RefreshEventArgs args)
		{
			try
			{
				InnerObjectSpaceRefreshHandler(sender, args);
			}
			catch (Exception e)
			{
				Logger.Current.Error(e);
			}
		}

		/// <summary>
		/// Repeated calls return early once Registry is null.
		/// </summary>
		private void Close()
		{
			var oldObjectSpace = Registry;
			if (oldObjectSpace == null) return;
			Registry = null;
			_conceptManager = null;
			// Registry is already null here, so when the woken thread rechecks IsActive it reads
			// false and leaves the loop.
			AddOperation(new FullTextOperation(FullTextOperationType.None, null));
			oldObjectSpace.RefreshEvent -= ObjectSpaceRefreshHandler;
			oldObjectSpace.SessionStateChange -= ObjectSpaceStateChangedHandler;
			_realDisposableEntityInsteadRegistry?.Dispose();
		}

		/// <summary>
		/// Active changes nothing. Faulted and Disconnected close the manager. Any other state
		/// throws.
		/// </summary>
		private void ObjectSpaceStateChangedHandler(object sender, SessionStateChangeEventArgs args)
		{
			switch (args.NewState)
			{
				case SessionState.Active: break;
				case SessionState.Faulted:
				case SessionState.Disconnected: Close(); break;
				// Any other session state is rejected.
				default: throw new ArgumentOutOfRangeException();
			}
		}

		private void BackgroundProcedure()
		{
			while (IsActive)
			{
				try
				{
					// A timeout of -1 waits without limit. A false result goes straight back to
					// the IsActive check.
					if (!_operations.TryTake(out var item, -1)) continue;
					// Null-conditional because Close can null Registry from another thread while
					// an operation is pending.
					Registry?.FreezeUpdate();
					try
					{
						ExecuteFullTextOperation(item);
					}
					finally
					{
						Registry?.UnfreezeUpdate();
						// This runs after every operation, including one that threw.
						ScopeCache.Clear();
					}
				}
				catch (Exception e)
				{
					Logger.Current.Error(e);
				}
			}
		}

		private void AddOperation(FullTextOperation fullTextOperation)
		{
			// The counter is raised before the item is visible to the consumer, so Busy is already
			// true once the work can start.
			_operationsCount++;
			_operations.Add(fullTextOperation);
		}

		private void ExecuteFullTextOperation(FullTextOperation fullTextOperation)
		{
			switch (fullTextOperation.OperationType)
			{
				case FullTextOperationType.AddContractPropertySources:
					AddContractPropertySourcesOperation(fullTextOperation.Uids);
					break;
				case FullTextOperationType.ChangePropValue:
					ChangePropValueOperation(fullTextOperation.Uids);
					break;
				case FullTextOperationType.RemoveContractPropValue:
					RemoveContractPropValuesOperation(fullTextOperation.Uids);
					break;
				case FullTextOperationType.RemoveContractPropertySources:
					RemoveContractPropertySourcesOperation(fullTextOperation.Uids);
					break;
				case FullTextOperationType.PrefetchPropValues:
					PrefetchPropValues(fullTextOperation.Uids);
					break;
				case FullTextOperationType.None: break;
				default: throw new ArgumentOutOfRangeException();
			}
			_operationsCount--;
		}

		/// <summary>
		/// Loads the contract prop values partially, then fetches their prop-value role objects
		/// fully in one bulk call. This avoids loading them one by one afterwards.
		/// </summary>
		private void PrefetchPropValues(IReadOnlyList<CoreObjectIdentifier> uids)
		{
			var fetchedObjects = Registry.GetObjects(uids, DataObjectLoadType.Partial).OfType<IContractPropValue>().ToList();
			Registry.FetchRoleObjects(fetchedObjects, ContractPropValueData.RolePropValue, DataObjectLoadType.Full);
		}

		/// <summary>
		/// Each source that still resolves has its contract prop value data fetched, and each of
		/// those values is removed from the engine. Sources that no longer resolve are skipped.
		/// </summary>
		private void RemoveContractPropertySourcesOperation(IReadOnlyList<CoreObjectIdentifier> contractPropertySourceUids)
		{
			foreach (var contractPropertySourceUid in contractPropertySourceUids)
			{
				var contractPropertySource = (IContractPropertySource)Registry.GetObject(contractPropertySourceUid);
				if (contractPropertySource != null)
				{
					Registry.FetchRoleObjects(new[] { contractPropertySource }, ContractPropertySourceData.RoleContractPropValueData, DataObjectLoadType.Partial);
					RemoveContractPropValuesOperation(contractPropertySource.ContractPropValueData.Select(t => t.Identifier).ToArray());
				}
			}
		}

		private void RemoveContractPropValuesOperation(IReadOnlyList<CoreObjectIdentifier> contractPropValueUids)
		{
			foreach (var contractPropValueUid in contractPropValueUids)
			{
				Engine.RemoveSentence(contractPropValueUid);
			}
		}
		/// <summary>
		/// If either object no longer resolves, the index is left unchanged. Otherwise the sentence
		/// is the value's text formatted by its definition's meta. It is keyed by the contract prop
		/// value and tied to that value's owner reference.
		/// </summary>
		private void ChangePropValueOperation(IReadOnlyList<CoreObjectIdentifier> uids)
		{
			var contractPropValueUid = uids[0];
			var contractPropValue = (IContractPropValue)Registry.GetObject(contractPropValueUid);
			if (contractPropValue == null) return;
			var propValueUid = uids[1];
			var propValue = (IPropertyValue)Registry.GetObject(propValueUid);
			if (propValue == null) return;
			IPropertyDefinition propertyDefinition = propValue.Definition;
			Engine.AddSentence(propValue.AsString(propertyDefinition.Meta), contractPropValue.Identifier, Registry.GetMemberReference(contractPropValue, ContractPropValueData.RolePropValueOwner));
		}

		/// <summary>
		/// Example: stored {A,B}, current {B,C} gives an add operation for [C], then a remove
		/// operation for [A]. The stored set then becomes {B,C}.
		/// </summary>
		private void ProcessContractPropertySourceCollectionChanged(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
		{
			var fullTextSources = GetFullTextSources();
			var addedFullTextSources = fullTextSources.Where(t => !_fullTextSources.Contains(t)).ToArray();
			if (addedFullTextSources.Any())
			{
				AddOperation(new FullTextOperation(FullTextOperationType.AddContractPropertySources, addedFullTextSources));
			}
			var removedFullTextSources = _fullTextSources.Where(t => !fullTextSources.Contains(t)).ToArray();
			if (removedFullTextSources.Any())
			{
				AddOperation(new FullTextOperation(FullTextOperationType.RemoveContractPropertySources, removedFullTextSources));
			}
			_fullTextSources = fullTextSources;
		}

		/// <summary>
		/// Преобразует сериализованное РД значение свойства в строку.
		/// </summary>
		/// <param name="dataObject">РД значения свойства.</param>
		/// <param name="propertyDefinition">Определение свойства, для которого создается значение. Нужно для перечислимого, поскольку значений в перечислении может быть больше, чем создано значений в БД. Значения без объекта</param>
		private string DataObjectToString(DataObject dataObject, ICommonModelRegistry registry, IPropertyDefinition propertyDefinition)
		{
			if (dataObject.RunTimeClass == StringPropertyValueData.RunTimeClass())
			{
				return new StringPropertyValueProxy((string)dataObject.GetValue(StringPropertyValueData.AttributeValue), registry).AsString();
			}
			if(dataObject.RunTimeClass == RtfPropertyValueData.RunTimeClass())
			{
				return new RtfPropertyValueProxy((string)dataObject.GetValue(RtfPropertyValueData.AttributeTextValue), registry).AsString();
			}
			if(dataObject.RunTimeClass == IntegerPropertyValueData.RunTimeClass())
			{
				return new IntegerPropertyValueProxy((int)dataObject.GetValue(IntegerPropertyValueData.AttributeValue), registry).AsString();
			}
			if (dataObject.RunTimeClass == EnumPropertyValueData.RunTimeClass())
			{
				var itemId = (CoreObjectIdentifier)dataObject.GetValue(EnumPropertyValueData.RoleValue);
				EnumItem enumItem;
				lock(_enumItems){
					if (!_enumItems.TryGetValue(itemId, out enumItem))
					{
						var item = ((IEnumPropertyDefinition)propertyDefinition).Items.FirstOrDefault(t => t.Identifier.Equals(itemId));
						if (item == null) return string.Empty;
						enumItem = new EnumItem(item.Value);
						_enumItems.Add(itemId, enumItem);
					}
				}
				return new EnumPropertyValueProxy(enumItem, registry).AsString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Resolves the sources, dropping ones that don't resolve and duplicates, and totals their
		/// value counts to drive Percent. For each source, the text of every referenced property
		/// value is computed first. Its contract prop values are then indexed in parallel.
		/// </summary>
		private void AddContractPropertySourcesOperation(IReadOnlyList<CoreObjectIdentifier> contractPropertySourceUids)
		{
			var contractPropertySources = (from contractPropertySourceUid in contractPropertySourceUids select (IContractPropertySource)Registry.GetObject(contractPropertySourceUid)).Where(t => t != null).Distinct().ToList();
			if (contractPropertySources.Count == 0)
				return;
			// If every count is zero, ForEach gets no items, so the division by maxCount never
			// runs.
			var maxCount = contractPropertySources.Sum(t => Registry.OwnershipPackageRegistry.RequestContractPropValuesByContractPropertySourceCount(t));
			var current = 0;
			foreach (var source in contractPropertySources)
			{
				var propDef = source.GetPropDef();
				// Список объектов, на которые будут ссылаться ContractPropValue. Для создания их текстового представления. (Количество больше, чем ContractPropValue стоящих на одном источнике)
				var propValueDataObjects = Registry.OwnershipPackageRegistry.RequestPropValuesByContractPropertySource(source);
				var propertyStrings = new Dictionary<CoreObjectIdentifier, string>();
				foreach (var dataObject in propValueDataObjects)
				{
					var str = DataObjectToString(dataObject, Registry.CommonModelRegistry, propDef);
					propertyStrings[dataObject.Identifier] = str;
				}

				void Action(DataObject contractPropValue)
				{
					try
					{
						// A prop-value identifier missing from propertyStrings throws here. The
						// error is logged and that value is skipped.
						var propUid = (CoreObjectIdentifier)contractPropValue.GetValue(ContractPropValueData.RolePropValue);
						Engine.AddSentence(propertyStrings[propUid], contractPropValue.Identifier, (CoreObjectIdentifier)contractPropValue.GetValue(ContractPropValueData.RolePropValueOwner));
						var newCurrent = current + 1;
						current = newCurrent;
						// 100L forces long arithmetic, so the product cannot overflow int.
						// Example: current 100 of maxCount 400 gives 10000 / 400 = 25.
						Percent = (int)(100L * current / maxCount);
					}
					catch (Exception e)
					{
						Logger.Current.Error(e);
					}
				}

				System.Threading.Tasks.Parallel.ForEach(Registry.OwnershipPackageRegistry.RequestContractPropValuesByContractPropertySource(source), Action);
				// Loaded objects are released after each source, before the next source is
				// processed.
				Registry.FreeObjects();
			}
			lock (_enumItems)
			{
				_enumItems.Clear();
			}
		}

		/// <summary>
		/// Производит поиск по строке.
		/// </summary>
		public IReadOnlyList<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>> Search(string searchString)
		{
			// When inactive, the result is an empty list. Otherwise the object space is updated
			// before the engine is queried.
			if (!IsActive) return Array.Empty<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>>();
			Registry.UpdateObjectSpace();
			var fullTextSearchIterator = new FullTextSearchIterator(Engine, searchString);
			return fullTextSearchIterator.Search();
		}



		/// <summary>
		/// The _disposed flag makes repeated calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (_disposed) return;
			_disposed = true;
			Registry?.Dispose();
			_operations.CompleteAdding();
			ScopeCache.Dispose();
		}
	}
}
