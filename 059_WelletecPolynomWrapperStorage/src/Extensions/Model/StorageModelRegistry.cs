/*
 * Builds and hands out the storage-specific model objects, producing wrappers through
 * IStorageModelFactory and data objects through the inherited object manager. The storage options
 * wrapper is built from the singleton StorageData on first read and then reused. The collection of
 * all data patches is held through a weak reference. Creating a data patch stamps its id, local
 * creation time and the current storage version, and the parameterless overload generates a comb
 * GUID first. Similar-character records are created from a table and two characters, and Deploy
 * hands this registry to StorageModelDeployer.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;
using Welletec.Polynom.Common.Helpers;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
	[PublicAPI]
	public class StorageModelRegistry : ModelRegistry, IStorageModelRegistry
	{
		#region Fields

		private readonly IMembersFactory _collectionWrappersFactory;
	    /// <summary>
	    /// Held only weakly, so this field alone does not keep the collection member alive;
	    /// EnsureStoredCollectionMember gets the slot by ref.
	    /// </summary>
	    private System.WeakReference<IStoredCollectionMember<IDataPatch>> _allDataPatchesCollectionMember;

		/// <summary>
		/// Filled on the first StorageOptions read; later reads return the same wrapper.
		/// </summary>
		private IStorage _storageOptions;

		#endregion

		public StorageModelRegistry(IStorageModelFactory factory, IMembersFactory collectionWrappersFactory, ICoreObjectManager objectManager, ICommonModelRegistry commonModelRegistry)
			: base(factory, objectManager)
		{
			_collectionWrappersFactory = collectionWrappersFactory;
			ModelObjectsFactory = factory;
			CommonModelRegistry = commonModelRegistry;
		}

		public IStorageModelFactory ModelObjectsFactory { get; }

		public IModelCollection<IDataPatch> AllDataPatches => _collectionWrappersFactory.EnsureStoredCollectionMember(ref _allDataPatchesCollectionMember, _objectManager.AllInstances<IDataPatchData>(), this, "AllDataPatches").Collection;

		/// <summary>
		/// The ?? assignment builds the wrapper only when the cache is empty.
		/// </summary>
		public IStorage StorageOptions => _storageOptions ?? (_storageOptions = ModelObjectsFactory.CreateOptions(_objectManager.Instance<StorageData>()));

	    public IDataPatch GetDataPatch(Guid id)
	    {
		    // The lookup is limited to the DataPatchData runtime class, so an id that belongs to
		    // another class does not match here.
		    return (IDataPatch)GetAbleToHaveIdObject(id, new IRunTimeClass[] {DataPatchData.RunTimeClass()});
	    }

        public IDataPatch GetDataPatch(IDataPatchData data)
		{
			// Wraps existing data through the factory; it creates no new stored object.
			return ModelObjectsFactory.CreateDataPatch(data);
		}

        public IDataPatch CreateDataPatch(Guid id)
		{
			// The id goes in as a constructor parameter, so it is set as the object is created
			// rather than assigned afterwards.
			Dictionary<string, object> constructorParameters = new Dictionary<string, object>() { { "Id", id } };
			DataPatchData dataPatch = _objectManager.Create<DataPatchData>(defaultParameters: constructorParameters);
		    dataPatch.DateOfCreation = DateTime.Now;
		    // Reading StorageOptions may build and cache the options wrapper if nothing has read
		    // it yet.
		    dataPatch.ProductVersion = StorageOptions.Version;
			return GetDataPatch(dataPatch);
		}

		public IDataPatch CreateDataPatch()
		{
			// Ids come from CombGuidHelper rather than Guid.NewGuid.
			var id = GenerateNewGuid();

			return CreateDataPatch(id);
		}

		public ICommonModelRegistry CommonModelRegistry { get; }

		public void Deploy()
		{
			StorageModelDeployer.Deploy(this);
		}

		public ISimilarCharactersTable SimilarCharactersTable
		{
			get
			{
				// Reads the singleton table data on every access and wraps it again, so callers
				// get a freshly built wrapper each time.
				SimilarCharactersTableData singleton = _objectManager.Instance<SimilarCharactersTableData>();
				return ModelObjectsFactory.CreateSimilarCharactersTable(singleton);
			}
		}

		public ISimilarCharacters CreateSimilarCharacters(ISimilarCharactersTable similarCharactersTable, char source, char similar)
		{
			// Each char is stored as a one-character string, which matches the [0] read in
			// SimilarCharacters. The values are given as constructor parameters, so the wrapper's
			// setter checks do not run on this path.
			var constructorParameters = new Dictionary<string, object>
				{
					{ "SimilarCharactersTable", similarCharactersTable.Data },
					{ "SourceSymbol", source.ToString() },
					{ "SimilarSymbol", similar.ToString() },
				};
			SimilarCharactersData similarCharacters = _objectManager.Create<SimilarCharactersData>(defaultParameters: constructorParameters);
			return ModelObjectsFactory.CreateSimilarCharacters(similarCharacters);
		}

		private Guid GenerateNewGuid()
		{
			return CombGuidHelper.NewGuid();
		}

		public IModelObject Create(ICoreObject coreObject)
		{
			// Leaves the choice of wrapper type for the given core object to the factory.
			return ModelObjectsFactory.Create(coreObject);
		}
	}
}
