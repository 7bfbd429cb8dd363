using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// Restricted lists, measure entities and search conditions of the session's objects API, made by the
    /// session's wrapper registries (restricted lists and measure entities through the session's event loggers).
    /// </summary>
    internal sealed partial class SessionObjectsSource
    {
        public object CreateRestrictedList(string name, string code) =>
            _registry.EventLoggersSource.RestrictedListLogger.LogCreating(() => Registry.RestrictedListPackageRegistry.CreateRestrictedList(name, code));

        public object AllRestrictedLists => Registry.RestrictedListPackageRegistry.AllRestrictedLists;

        public object CreateMeasureEntity(string name, string? code, string? description, Guid? id, Api.ObjectStorageType storageType)
        {
            var measures = Registry.MeasurementsModelRegistry;
            var entity = _registry.EventLoggersSource.MeasureEntityLogger.LogCreating(() => id is { } guid ? measures.CreateMeasureEntity(guid, name) : measures.CreateMeasureEntity(name));
            if (code != null)
                entity.Code = code;
            if (description != null)
                entity.Description = description;
            return entity;
        }

        /// <summary>
        /// The wrapper's intersection is true for And (every condition) and false for Or (any one). A
        /// search's conditions are made outside the caller's transaction too: then in a transaction of their own.
        /// </summary>
        public object CreateComplexCondition(Api.IntersectionType intersectionType, IEnumerable<ICustomCondition>? conditions, Guid? id, Api.ObjectStorageType storageType) => InTransaction(() =>
        {
            var core = Core(storageType);
            var search = Registry.SearchPackageRegistry;
            var condition = id is { } guid ? search.CreateComplexCondition(guid, core) : search.CreateComplexCondition(core);
            condition.IntersectionType = intersectionType == Api.IntersectionType.And;
            foreach (var item in conditions ?? [])
                condition.AddCondition(item);
            return condition;
        });

        /// <summary>Runs <paramref name="create"/> in the caller's transaction, or else in one of its own.</summary>
        private T InTransaction<T>(Func<T> create)
        {
            var transactions = _registry.ObjectSpace.EnsureWrappersData(Registry).TransactionManager;
            var own = transactions.GetActiveTransaction() is null;
            if (own)
                transactions.StartTransaction();
            var result = create();
            if (own)
                transactions.CommitTransaction();
            return result;
        }

        /// <summary>
        /// A condition on the contract's definition with the operation, options and value given; its link
        /// end is the one of the contract's property source.
        /// </summary>
        public object CreateSimpleCondition(IContract? contract, IPropertyDefinition? definition, int operation, IPropertyValueProxy? data,
            ILinkDefinitionEnd? linkDefinitionEnd, int options, Guid? id, Api.ObjectStorageType storageType) =>
            InTransaction(() => Complete(Registry.SearchPackageRegistry.CreateSimpleCondition(id ?? CombGuidHelper.NewGuid(), contract, definition, Core(storageType)), operation, data, options));

        public object CreateSimpleCondition(ISearchConditionTargetQualifier? searchConditionTargetQualifier, int operation, IPropertyValueProxy? data,
            int options, Guid? id, Api.ObjectStorageType storageType) =>
            InTransaction(() => Complete(Registry.SearchPackageRegistry.CreateSimpleCondition(id ?? CombGuidHelper.NewGuid(), searchConditionTargetQualifier, Core(storageType)), operation, data, options));

        /// <summary>
        /// Compatibility conditions are made for the search they take part in, so they are not stored
        /// (as the search's other conditions, in a transaction of their own when the caller has none).
        /// </summary>
        public object CreateCompatibilityCondition(ILinkDefinitionEnd linkDefinitionEnd, IPropertyOwner element) =>
            InTransaction(() => Registry.SearchPackageRegistry.CreateCompatibilityConditionForElement(linkDefinitionEnd, element, CoreObjectStorageType.Transient));

        public object CreateCompatibilityCondition(ILinkDefinitionEnd linkDefinitionEnd) =>
            InTransaction(() => Registry.SearchPackageRegistry.CreateCompatibilityConditionForPropValue(linkDefinitionEnd, CoreObjectStorageType.Transient));

        private static ISimpleCondition Complete(ISimpleCondition condition, int operation, IPropertyValueProxy? data, int options)
        {
            condition.Operation = operation;
            condition.Options = options;
            if (data != null)
                condition.AssignedPropValueProperty.Assign(data, null, CoreObjectStorageType.Persistent);
            return condition;
        }

        private static CoreObjectStorageType Core(Api.ObjectStorageType storageType) => Enum.Parse<CoreObjectStorageType>(storageType.ToString());
    }
}
