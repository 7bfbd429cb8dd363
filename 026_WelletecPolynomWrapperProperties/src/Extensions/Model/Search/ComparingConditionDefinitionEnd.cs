/*
 * Wraps one end (source or destination) of a comparing condition definition and manages the
 * property qualifiers attached to that end. Which side it is depends only on which link of the
 * underlying data is set, and that choice drives LinkDefinitionEnd, OppositeEnd and Operation.
 * Adding or removing qualifiers can change the definition's shared comparison type, so both
 * methods read the type before and after the change and ask the definition to update its
 * operation. Building a condition reads a value from an owner through the opposite end's
 * qualifiers and then turns this end's qualifiers into one transient condition, or a complex
 * condition when there are several.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using IPropertyValueCommon = Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.IPropertyValueCommon;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.Exceptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class ComparingConditionDefinitionEnd : ModelObject, IComparingConditionDefinitionEnd
    {
        private readonly IMembersFactory _membersFactory;

        /// <summary>
        /// The base constructor runs first; the members factory then comes from the common registry
        /// and is used to build the qualifier collection.
        /// </summary>
        public ComparingConditionDefinitionEnd(IComparingConditionDefinitionEndData data,
            ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _membersFactory = _registry.CommonModelRegistry.MembersFactory;
        }

        /// <summary>
        /// An end counts as the source when its data links to a definition as source; otherwise it
        /// is treated as the destination.
        /// </summary>
        private bool IsSource => Data.ComparingConditionDefinitionSource != null;

        #region Local properties

        new public IComparingConditionDefinitionEndData Data
        {
            get { return (IComparingConditionDefinitionEndData)base.Data; }
        }

        public IComparingConditionDefinition ComparingConditionDefinition
        {
            get
            {
                // Whichever link is set is used, so the same definition is reached from either
                // end; the factory is asked again on every access.
                var comparingConditionDefinitionData = Data.ComparingConditionDefinitionSource ??
                                                       Data.ComparingConditionDefinitionDestination;
                return _registry.SearchPackageRegistry.ModelObjectsFactory.CreateComparingConditionDefinition(comparingConditionDefinitionData);
            }
        }

        /// <summary>
        /// The weak-reference field is passed by ref so the factory can store the member it builds
        /// there and find it on later reads.
        /// </summary>
        public IModelCollection<IPropertyQualifier> PropertyQualifiers =>
        _membersFactory
                .EnsureStoredCollectionMember(
                    ref _propertyQualifiersMember,
                    Data.PropertyQualifier,
                    this)
                .Collection;

        public ILinkDefinitionEnd LinkDefinitionEnd
        {
            get
            {
                return IsSource
                    ? ComparingConditionDefinition.LinkDefinition.Source
                    : ComparingConditionDefinition.LinkDefinition.Destination;
            }
        }

        #endregion

        #region Public methods

        public bool AddPropertyQualifier(IPropertyQualifier propertyQualifier)
        {
            //не было ранее в коллекции - добавляем. 

            var propertyQualifierData = propertyQualifier.Data;

            // A qualifier already held by this end is rejected with false, and nothing else
            // changes.
            if (Data.GetRolePropertyQualifier(propertyQualifierData) == null)
            {
                // The type is read before adding, because adding the first qualifier can move the
                // shared type from None to the new qualifier's type.
                var oldType = CurrentType;
                var newType = propertyQualifier.GetPropDef().Meta.PropertyDefinitionMixedComparisonType;

                // Throws before the data is touched, so a qualifier of a mismatching type leaves
                // the collection unchanged.
                CheckTypeBeforeAddingPropertyQualifier(oldType, newType, propertyQualifier);

                Data.EnsureRolePropertyQualifier(propertyQualifierData);

                UpdateOperationIfItIsNecessary(oldType, newType);

                return true;
            }

            return false;
        }

        private void UpdateOperationIfItIsNecessary(PropertyDefinitionMixedComparisonType oldType, PropertyDefinitionMixedComparisonType newType)
        {
            if (oldType != newType)
                ComparingConditionDefinition.UpdateOperation();
        }

        public bool CanAddPropertyQualifier(IPropertyQualifier propertyQualifier)
        {
            //не было ранее в коллекции - может. 
            if (propertyQualifier == null)
                return false;

            var propertyQualifierAlreadyExists = PropertyQualifiers.Contains(propertyQualifier);
            if (propertyQualifierAlreadyExists)
                return false;

            // An empty end (type None) accepts any qualifier; otherwise the qualifier's comparison
            // type, as reported by the ownership registry, must equal the current one.
            return CurrentType == PropertyDefinitionMixedComparisonType.None ||
                   CurrentType == _registry.OwnershipPackageRegistry.GetComparisonType(propertyQualifier);
        }

        public bool RemovePropertyQualifier(IPropertyQualifier propertyQualifier)
        {
            // Removing the last qualifier can turn the type back to None, so the type is compared
            // before and after removal.
            var oldType = CurrentType;
            var result = Data.RemoveRolePropertyQualifier(propertyQualifier.Data);
            var newType = CurrentType;
            UpdateOperationIfItIsNecessary(oldType, newType);

            // Runs whether or not anything was removed.
            ComparingConditionDefinition.UpdatePropertyDefinitionForPropValueAssignation();
            return result;
        }

        public ICustomCondition CreateCondition(IPropertyOwner propertyOwner)
        {
            // The value is searched through the opposite end's qualifiers on the owner; the
            // condition itself is then built from this end's qualifiers.
            var value = GetValueForConditionBy(propertyOwner, OppositeEnd);

            return CreateCondition(value);

        }

        private IPropertyValueCommon GetValueForConditionBy(IPropertyOwner propertyOwner,
            IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
        {
            var qualifiers = comparingConditionDefinitionEnd.PropertyQualifiers;

            IPropertyValueCommon result = null;

            // For each qualifier, matching properties are ordered by IsOwn, and false sorts before
            // true, so properties that are not the owner's own are tried first; a null value is
            // skipped.
            foreach (var qualifier in qualifiers)
                foreach (
                    var prop in propertyOwner.GetAllSuitableProperties(qualifier, OwnerPropertiesOptions.All)
                        .OrderBy(property => property.IsOwn))
                {
                    if (prop.Value != null)
                    {
                        result = prop.Value;
                        break;
                    }
                }

            if (result == null)
            {
                var comparingConditionDefinitionName = comparingConditionDefinitionEnd.ComparingConditionDefinition.Name;

                // With no qualifiers, the message names only the definition; this check also keeps
                // Aggregate below from running on an empty sequence.
                if (qualifiers.Count == 0)
                    throw new CannotCreateConditionObjectHasNoPropertyValueException(
                        String.Format(
                            StringResources
                                .ComparingConditionDefinitionExceptionNoPropertyQualifiers,
                            comparingConditionDefinitionName));

                var name = GetNameForException(propertyOwner);
                // Qualifier names are joined with ", ", so two qualifiers named A and B give "A,
                // B".
                var propertyQualifierNames = qualifiers.Select(GetNameForException).Aggregate(
                    (left, right) => left + ", " + right);
                throw new CannotCreateConditionObjectHasNoPropertyValueException(
                    String.Format(
                        StringResources.ComparingConditionDefinitionExceptionNoValues, name, comparingConditionDefinitionName, propertyQualifierNames));
            }


            return result;
        }

        private static string GetNameForException(object qualifier)
        {
            // Falls back in order: a name from IAbleToHaveName, then a display name through the
            // contract property source, then ToString.
            return (qualifier as IAbleToHaveName)?.Name ?? ((IFormulaTargetQualifier)(qualifier as IContractPropertySource))?.DisplayName ?? qualifier.ToString();
        }

        public ICustomCondition CreateCondition(IPropertyValueCommon propertyValue)
        {
            // With no qualifiers on either end there is no type, so no condition is built.
            if (CurrentType == PropertyDefinitionMixedComparisonType.None)
                return null;

            var qualifiers = PropertyQualifiers;

            var meta = PropertyDefinitionMixedComparisonMeta.GetPropertyDefinitionMixedComparisonMetaInformation(CurrentType);
            // Throws when the definition's operation has no reverse for the current type.
            if (!meta.TryGetReverseOperation(ComparingConditionDefinition.Operation, out int reverseOperation))
            {
                throw new ComparingConditionDefinitionException(
                    StringResources.ComparingConditionDefinitionIncorrectOperation);
            }

            var conditions = new List<ICustomCondition>();
            foreach (var qualifier in qualifiers)
            {
                // Operation is the reversed operation on the destination end; a qualifier whose
                // property definition yields null is left out.
                var condition = qualifier.GetPropDef().MakeConditionBy(CoreObjectStorageType.Transient, qualifier,
                    Operation, ComparingConditionDefinition.Options, propertyValue);

                if (condition != null)
                    conditions.Add(condition);
            }

            // Zero conditions give null and one condition is returned as is, with no complex
            // wrapper.
            if (conditions.Count <= 1)
                return conditions.FirstOrDefault();

            var complexCondition = _registry.SearchPackageRegistry.CreateComplexCondition(CoreObjectStorageType.Transient);
            // With IntersectionType set to false, the complex condition does not intersect the
            // collected conditions.
            complexCondition.IntersectionType = false;

            foreach (var condition in conditions)
            {
                complexCondition.AddCondition(condition);
            }

            return complexCondition;

        }

        #endregion

        #region Local logic

        public IComparingConditionDefinitionEnd OppositeEnd => IsSource
            ? ComparingConditionDefinition.Destination
            : ComparingConditionDefinition.Source;

        int Operation
        {
            get
            {
                if (IsSource)
                    return ComparingConditionDefinition.Operation;

                if (CurrentType == PropertyDefinitionMixedComparisonType.None)
                    return ComparingConditionDefinition.Operation;

                // On the destination end the stored operation is mapped through the type's reverse
                // operation, since the comparison is stated from the source side.
                return PropertyDefinitionMixedComparisonMeta.GetPropertyDefinitionMixedComparisonMetaInformation(CurrentType).GetReverseOperation(ComparingConditionDefinition.Operation);
            }
        }
        #endregion

        /// <summary>
        /// The type is owned by the definition and shared by both ends.
        /// </summary>
        PropertyDefinitionMixedComparisonType CurrentType => ComparingConditionDefinition.CurrentType;
        private readonly IPropertiesModelRegistry _registry;
        private WeakReference<IStoredCollectionMember<Ownership.IPropertyQualifier>> _propertyQualifiersMember;
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        private void CheckTypeBeforeAddingPropertyQualifier(
            PropertyDefinitionMixedComparisonType oldType, PropertyDefinitionMixedComparisonType newType,
            IPropertyQualifier propertyQualifier)
        {
            if (oldType != PropertyDefinitionMixedComparisonType.None && oldType != newType)
            {
                var name = GetNameForException(propertyQualifier);

                throw new IncorrectAddingPropertyTypeException(StringResources.ComparingConditionDefinitionIncorrectAddingPropertyTypeException, name);
            }
        }

        public Right? CalculateRight()
        {
            // The provider is made lazily on the first call and subscribes once to the definitions
            // security data.
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
            }
            // The right comes from the shared definitions security, not from this end's data.
            return _registry.DefinitionsSecurity.Data.Right;
        }
    }
}
