/*
 * Serves as the base for per-type property metadata: a subclass lists its operations and options
 * through AddOperation and AddOption inside Define, then BindOperationsAndOptions attaches to each
 * operation the options whose values match its FullOptions flags. Both lists are exposed
 * read-only. Aggregation is off unless a subclass overrides IsAggregateOperation and
 * GetAggregateOperationResult, and compatibility by default means the same PropertyDefinitionType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public abstract class PropertyDefinitionMetadata : IPropertyDefinitionMetadata
    {
        private readonly List<ComparisonOperation> _comparisonOperations = new List<ComparisonOperation>();
        private readonly List<ComparisonOption> _allComparisonOptions = new List<ComparisonOption>();
        protected PropertyDefinitionMetadata(string name, int iconCode = 0)
        {
            Name = name;
            IconCode = iconCode;
        }

        public int IconCode { get; }
        public string Name { get; }
        public abstract PropertyDefinitionType PropertyDefinitionType { get; }
        public abstract PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType { get; }
        public IList<ComparisonOperation> ComparisonOperations => _comparisonOperations.AsReadOnly();
        public IList<ComparisonOption> AllComparisonOptions => _allComparisonOptions.AsReadOnly();
        public abstract Guid Id { get; }
        public abstract bool IsComparable { get; }
        public virtual bool IsCompatible(IPropertyDefinitionMetadata other)
        {
            return PropertyDefinitionType == other.PropertyDefinitionType;
        }

        internal abstract void Define();

        internal void AddOperation(ComparisonOperation operation)
        {
            _comparisonOperations.Add(operation);
        }

        internal void AddOption(ComparisonOption option)
        {
            _allComparisonOptions.Add(option);
        }
        
        public virtual bool IsAggregateOperation(int options)
        {
            return false;
        }

        /// <summary>
        /// Throws unconditionally here, so callers check IsAggregateOperation first unless a
        /// subclass overrides both.
        /// </summary>
        public virtual IPropertyValueCommon GetAggregateOperationResult(int operation, IEnumerable<IPropertyValueCommon> allValues)
        {
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Looked up again by mixed comparison type on every access rather than stored.
        /// </summary>
        public PropertyDefinitionMixedComparisonMeta PropertyDefinitionMixedComparisonMeta => PropertyDefinitionMixedComparisonMeta.GetPropertyDefinitionMixedComparisonMetaInformation(PropertyDefinitionMixedComparisonType);

        /// <summary>
        /// Must run after Define has added all options; an option added later is not attached, and
        /// running this twice attaches matching options again.
        /// </summary>
        protected void BindOperationsAndOptions()
        {
            //фильтруем доступные опции для операций 
            foreach(var operation in _comparisonOperations)
            {
                foreach(var flag in operation.FullOptions.Flags())
                {
                    // Only the first option with a matching value is used; a flag with no such
                    // option is skipped.
                    var correctOption = _allComparisonOptions.FirstOrDefault(item => item.Value == flag);
                    if(correctOption != null)
                    {
                        operation.AddOption(correctOption);
                    }
                }
            }
        }
    }
}
