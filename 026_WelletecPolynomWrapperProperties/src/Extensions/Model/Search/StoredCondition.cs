/*
 * A named, persisted condition bound to an owner scope and to user options, built over stored
 * data. Its condition is kept as a persistent clone of the value assigned to it. A uniqueness hash
 * over the name and the user options identifier is recomputed whenever Name is set, and in
 * CompleteCreate, which sets it for a newly created object.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Conditions;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
	public class StoredCondition : ModelObject, IStoredCondition
	{
		public StoredCondition(IStoredConditionData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
			: base(data, subscriptionsManager,registry)
		{
			_registry = registry;
		}

        IStoredConditionFromSecurityData IStoredConditionFromSecurity.Data => Data;

		public new IStoredConditionData Data => (IStoredConditionData)base.Data;

		public string Name { get => Data.Name; set { Data.Name = value; UpdateHashes(); } }

		public ICustomCondition Condition
		{
			get => (ICustomCondition)_registry.ModelObjectsFactory.Create(Data.CustomCondition);
			set
			{
				// Returns early when value is the same reference the getter yields. Otherwise a
				// persistent clone is stored, and a null value clears the stored data. The cast
				// throws InvalidCastException if the clone is not an IComplexCondition.
				if (Condition == value) return;

				var customCondition = (IComplexCondition)value?.MakePersistentClone();

				Data.CustomCondition = customCondition?.Data;
			}
		}
		
		public IOwnerScope OwnerScope
		{
			get
			{
                return (IOwnerScope)_registry.ModelObjectsFactory.Create(Data.OwnerScope);
			}
			set
			{
				Data.OwnerScope = value.Data;
			}
		}

		public IUserOptions UserOptions => _registry.SecurityModelRegistry.ModelObjectsFactory.CreateUserOptions(((IStoredConditionFromSecurityData) Data).UserOptions);
		
		public void Delete()
		{ 
			// The referenced condition data is deleted before the stored condition's own data.
			Data.CustomCondition?.PrivateDelete();
			Data.PrivateDelete();
		}

		public Guid Id { get => Data.Id; set => Data.Id = value; }
		
		public void CompleteCreate()
		{
			UpdateHashes();
		}
		
		private void UpdateHashes()
		{
			// Without user options the empty identifier is hashed, so only the name varies the
			// hash.
			var securityObjectIdentifier = UserOptions?.Identifier ?? CoreObjectIdentifier.Empty;
			var hash = MultiColumnUniquenessHashCalculator.GetMultiColumnsUniquenessHash(new object[] { Name, securityObjectIdentifier });
			Data.Hash = hash.Hash;
			Data.BigHash = hash.BigHash;
		}
		
		private readonly IPropertiesModelRegistry _registry;
	}
}
