/*
 * A table column that serves as a contract property source adds a table-scoped uniqueness flag,
 * UniqueInTable, beside the inherited Unique and DefaultIfEmpty options. The flags live in
 * Options. A lazily built calculated member derives IsUniqueInTable from Options and re-derives
 * whenever Options changes. Assigning IsUniqueInTable runs an async operation from the contracts
 * registry, which writes the flag back through SetIsUniqueInTableDirectly. Unique and
 * UniqueInTable cancel each other in both derivation and reverse derivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    public class TablePropertyDefinitionColumn : ContractPropertySource, ITablePropertyDefinitionColumn
    {
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;
        private ICalculatedMember<bool> _isUniqueInTableMember;

        public TablePropertyDefinitionColumn(
            ITablePropertyDefinitionColumnData data,
            ISubscriptionsManager subscriptionsManager,
            IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
        }
       
        public override void CompleteCreate()
        {
            base.CompleteCreate();

            // Runs after base creation so the owning table can pair this column with the sources
            // of its input sources.
            CreateNestedContractPropertySources();
        }

        private void CreateNestedContractPropertySources()
        {
            // A contract that is not a table definition gets no nested sources.
            if (Contract is not ITablePropertyDefinition tablePropertyDefinition)
            {
                return;
            }

            var contractPropertySources = tablePropertyDefinition.InPropertySources
                .SelectMany(source => source.ContractPropertySources)
                .ToList();

            // Passes every source collected from the table's input sources, plus a one-item list
            // holding only this column.
            tablePropertyDefinition.CreateNestedContractPropertySources(contractPropertySources, new List<IContractPropertySource> { this });
        }

        public override bool IsDisplayedForSelectionEnabled => false;

        public override bool IsSetBeforeApplyingEnabled => false;

        public override bool IsSpecialEnabled => false;

        /// <summary>
        /// Columns report no value owners.
        /// </summary>
        protected override IList<Ownership.IPropertyOwner> GetPropertyValueOwnersOverride()
            => Array.Empty<Ownership.IPropertyOwner>();

        public new ITablePropertyDefinitionColumnData Data => (ITablePropertyDefinitionColumnData)base.Data;

        public ITablePropertyDefinition TablePropertyDefinition =>
            _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateTablePropertyDefinition(((IContractPropertySourceData)Data).Contract as ITablePropertyDefinitionData);

        /// <summary>
        /// If both Unique and UniqueInTable are set, this returns false even when the base returns
        /// true, and DeriveIsUniqueInTable also returns false.
        /// </summary>
        public override bool DeriveIsUnique() 
            => base.DeriveIsUnique() && !Options.HasFlag(ContractPropertySourceOptions.UniqueInTable);

        public override bool DeriveIsDefaultIfEmpty() 
            => base.DeriveIsDefaultIfEmpty() && !Options.HasFlag(ContractPropertySourceOptions.UniqueInTable);

        /// <summary>
        /// Default stays disabled while the column is unique in the table.
        /// SubscribeIsDefaultEnabled adds IsUniqueInTable as a hard publisher so this value
        /// re-derives when that flag changes.
        /// </summary>
        protected override bool DeriveIsDefaultEnabled() 
            => base.DeriveIsDefaultEnabled() && !IsUniqueInTable;

        protected override IList<IPublisher> SubscribeIsDefaultEnabled()
        {
            var publishers = base.SubscribeIsDefaultEnabled();
            publishers.Add(new MemberProxy(this, nameof(IsUniqueInTable), SubscriptionMode.Hard));
            return publishers;
        }

        protected override bool ReverseDeriveIsUnique(bool value)
        {
            // Returning false rejects the assignment when uniqueness is not enabled.
            if (!IsUniqueEnabled)
            {
                return false;
            }

            if (value)
            {
                // Clears UniqueInTable first, so turning on Unique never leaves both flags set.
                IsUniqueInTable = false;
            }

            base.ReverseDeriveIsUnique(value);
            return true;
        }

        protected override ContractPropertySourceOptions GetAvailableOptions()
        {
            var options = base.GetAvailableOptions();

            // UniqueInTable is offered only where Unique is already available.
            if (options.HasFlag(ContractPropertySourceOptions.Unique))
            {
                options |= ContractPropertySourceOptions.UniqueInTable;
            }

            return options;
        }

        /// <summary>
        /// Created on first access from the derive, subscribe and reverse-derive delegates below.
        /// </summary>
        private ICalculatedMember<bool> IsUniqueInTableMember 
            => _isUniqueInTableMember
               ??= _membersFactory.CreateCalculatedMember(
                   this, 
                   DeriveIsUniqueInTable, 
                   nameof(IsUniqueInTable),
                   SubscribeIsUniqueInTable, 
                   value => ReverseDeriveIsUniqueInTable(value));

        public bool IsUniqueInTable
        {
            get => IsUniqueInTableMember.Value;
            set => IsUniqueInTableMember.Value = value;
        }

        public void SetIsUniqueInTableDirectly(bool value)
            => SetOption(ContractPropertySourceOptions.UniqueInTable, value);

        /// <summary>
        /// For example, Options holding UniqueInTable and DefaultIfEmpty yields false.
        /// </summary>
        public virtual bool DeriveIsUniqueInTable()

            => Options.HasFlag(ContractPropertySourceOptions.UniqueInTable)
               && !Options.HasFlag(ContractPropertySourceOptions.Unique)
               && !Options.HasFlag(ContractPropertySourceOptions.DefaultIfEmpty);

        public virtual IPublisher SubscribeIsUniqueInTable() 
            => new MemberProxy(this, nameof(Options), SubscriptionMode.Hard);

        private bool ReverseDeriveIsUniqueInTable(bool value)
        {
            if (!IsUniqueEnabled)
            {
                return false;
            }
            
            if (value)
            {
                // Clears IsUnique before the set operation runs. The operation receives a getter
                // for the current value and the direct setter.
                IsUnique = false;
                _registry.ContractsPackageRegistry
                    .CreateSetIsUniquePropertyAsyncOperation(this, () => IsUniqueInTable, SetIsUniqueInTableDirectly)
                    .Execute();
            }
            else
            {
                _registry.ContractsPackageRegistry
                    .CreateResetIsUniquePropertyAsyncOperation(this, () => IsUniqueInTable, SetIsUniqueInTableDirectly)
                    .Execute();
            }
            
            return true;
        }

        public override void SignAllDerived()
        {
            base.SignAllDerived();

            // Creating the member here makes it subscribe even if IsUniqueInTable has never been
            // read.
            IsUniqueInTableMember.SubscribeValue();
        }

        public Right? CalculateRight()
        {
            // Subscribes for right changes only on the first call. Later calls just read the right
            // from the definitions security data.
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
            }

            return _registry.DefinitionsSecurity.Data.Right;
        }
    }
}
