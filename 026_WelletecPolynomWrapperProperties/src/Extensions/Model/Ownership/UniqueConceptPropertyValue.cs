/*
 * Wraps unique contract property value data, exposing its hash, signature, property source, table
 * property value and contract property values. It registers itself in the registry cache when
 * constructed. The registry computes its cache key as a Guid from the source identifier, hash,
 * signature and table value. Data change notifications for hash, signature and source are
 * re-raised under this wrapper's property names.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
	public class UniqueConceptPropertyValue : ModelObject, IUniqueConceptPropertyValue
	{
		private readonly IMembersFactory _collectionWrappersFactory;
		private readonly IPropertiesModelRegistry _registry;
		/// <summary>
		/// A weak holder that EnsureStoredCollectionMember fills on the first ContractPropValues
		/// read.
		/// </summary>
		private WeakReference<IStoredCollectionMember<IContractPropValue>> _conceptPropValuesMember;


		public UniqueConceptPropertyValue(IUniqueContractPropertyValueData data, IPropertiesModelRegistry registry,
			ISubscriptionsManager subscriptionsManager)
			: base(data, subscriptionsManager, registry)
		{
			_registry = registry;
			_collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
			// Must come after _registry is assigned, because registration goes through that field.
			SelfRegisterInCache();
		}


		public IUniqueContractPropertyValueData Data => (IUniqueContractPropertyValueData) base.Data;


		public int Hash
		{
			get { return Data.Hash; }
			set { Data.Hash = value; }
		}

		public Guid Signature
		{
			get { return Data.Signature; }
			set { Data.Signature = value; }
		}

		public IContractPropertySource ConceptPropertySource
		{
			// Each read asks the factory for a wrapper around the stored data. The setter stores
			// only the underlying data, and a null value clears it.
			get => (IContractPropertySource) _registry.ModelObjectsFactory.Create(Data.CustomizedPropertySource);
			set => Data.CustomizedPropertySource = value?.Data;
		}

		public ITablePropertyValue TablePropertyValue =>
			_registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyValue(
				Data.TablePropertyValue);


		public IModelCollection<IContractPropValue> ContractPropValues =>
			_collectionWrappersFactory
				.EnsureStoredCollectionMember(
					ref _conceptPropValuesMember, Data.ContractPropValues,
					this, nameof(ContractPropValues)).Collection;

		/// <summary>
		/// Reads ConceptPropertySource.Identifier without a null check, so a source must be set
		/// before calling this.
		/// </summary>
		public Guid GetSelfHash()
		{
			return _registry.CalculateUniqueConceptPropertyValueHash(ConceptPropertySource.Identifier, Hash, Signature,
				TablePropertyValue);
		}

		public void SelfRegisterInCache()
		{
			_registry.RegisterInCache(this);
		}

		public void Delete()
		{
			// Delegates to the data's PrivateDelete.
			Data.PrivateDelete();
		}

		/// <summary>
		/// Calls base first, then maps data member names to wrapper names. CustomizedPropertySource
		/// is raised as ConceptPropertySource, and any other name raises nothing extra here.
		/// </summary>
		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);
			switch (memberName)
			{
				case nameof(IUniqueContractPropertyValueData.Hash):
					OnPropertyChanged(nameof(Hash));
					break;
				case nameof(IUniqueContractPropertyValueData.Signature):
					OnPropertyChanged(nameof(Signature));
					break;
				case nameof(IUniqueContractPropertyValueData.CustomizedPropertySource):
					OnPropertyChanged(nameof(ConceptPropertySource));
					break;
			}
		}
	}
}
