/*
 * Wraps comparing-condition-definition data as a model object. Operation, options, mandatory flag,
 * name and code are read and written through the data. The comparison type is derived from the
 * property qualifiers at both ends. That type is a calculated member, recomputed when either end's
 * qualifier collection publishes a change. Metadata is a second calculated member that follows
 * CurrentType and supplies the operations and options the Operation and Options setters check
 * against. Code edits are checked for uniqueness among the other comparing condition definitions
 * of the same link definition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.Exceptions;
using Welletec.Polynom.Wrapper.Common.Extensions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

public class ComparingConditionDefinition : ModelObject, IComparingConditionDefinition
{
    private readonly IPropertiesModelRegistry _registry;
    private ICalculatedMember<IComparingConditionDefinitionMetadata> _metadataMember;
    private ICalculatedMember<PropertyDefinitionMixedComparisonType> _currentTypeMember;
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

    public ComparingConditionDefinition(
        IComparingConditionDefinitionData data, ISubscriptionsManager subscriptionsManager,
        IPropertiesModelRegistry registry) : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

    public new IComparingConditionDefinitionData Data => (IComparingConditionDefinitionData)base.Data;

    public int Operation
    {
        get => Data.Operation;
        set
        {
            // The value is stored only if the metadata lists it. Otherwise UpdateOperation sets
            // the smallest allowed operation, or 0 for the default type, and clears Options.
            if (Metadata.ComparisonOperations.Any(operation => operation.Value == value))
            {
                Data.Operation = value;
                // Assigning Options to itself re-filters the stored bits against the new
                // operation's options, dropping any the new operation does not offer.
                Options = Options;
            }
            else
            {
                UpdateOperation();
            }
        }
    }

    public int Options
    {
        get => Data.Options;
        set
        {
            // Options are checked against the currently stored Operation, so Operation has to be
            // set before Options.
            var operation = Metadata.ComparisonOperations.FirstOrDefault(operation => operation.Value == Operation);
            if (operation != null)
            {
                // Example: if the operation offers options 1 and 4 and value is 7, bits 1 and 4
                // match and Data.Options becomes 5; bit 2 is dropped.
                var optionValues = operation.Options
                    .Where(option => (value & option.Value) != 0)
                    .Select(option => option.Value)
                    .ToArray();
                // Aggregate throws on an empty sequence, so no matching bits is mapped to 0
                // explicitly.
                Data.Options = optionValues.Length != 0
                    ? optionValues.Aggregate((left, right) => left | right)
                    : 0;
            }
            else
            {
                Data.Options = 0;
            }
        }
    }

    public bool IsMandatory { get => Data.IsMandatory; set => Data.IsMandatory = value; }

    public ILinkDefinition LinkDefinition
        => _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinition(Data.LinkDefinition);

    public IComparingConditionDefinitionEnd Source
        => _registry.SearchPackageRegistry.ModelObjectsFactory.CreateComparingConditionDefinitionEnd(Data.Source);

    public IComparingConditionDefinitionEnd Destination
        => _registry.SearchPackageRegistry.ModelObjectsFactory.CreateComparingConditionDefinitionEnd(Data.Destination);

    /// <summary>
    /// The member is created once, on first read. Its value is recomputed when CurrentType changes,
    /// through the MemberProxy publisher returned by SubscribeMetadata.
    /// </summary>
    public IComparingConditionDefinitionMetadata Metadata
        => (_metadataMember ??= MembersFactory.CreateCalculatedMemberWeakObject(this, DeriveMetadata,
            nameof(Metadata),
            SubscribeMetadata)).Value;

    private IPublisher SubscribeMetadata() => new MemberProxy(this, nameof(CurrentType));

    private IComparingConditionDefinitionMetadata DeriveMetadata() => new ComparingConditionDefinitionMetadata(this);

    /// <summary>
    /// The member is created once, on first read. It recalculates when either end's
    /// PropertyQualifiers publishes a change, as listed in SubscribeCurrentType.
    /// </summary>
    public PropertyDefinitionMixedComparisonType CurrentType
        => (_currentTypeMember ??=
            MembersFactory.CreateCalculatedMember(this, DeriveCurrentType, nameof(CurrentType),
                SubscribeCurrentType)).Value;

    public IPropertyDefinition GetPropertyDefinitionForPropValueAssignation()
    {
        // The source's first qualifier wins; the destination is used only when the source has
        // none, and the result is null if neither end has a qualifier.
        var qualifier = Source.PropertyQualifiers.FirstOrDefault() ??
                        Destination.PropertyQualifiers.FirstOrDefault();
        return qualifier?.GetPropDef();
    }

    public void UpdatePropertyDefinitionForPropValueAssignation()
    {
        var sourceConditions = GetComparingConditionsBy(Source);
        var destinationConditions = GetComparingConditionsBy(Destination);
        // Union drops duplicates, so a condition reached through both ends is reassigned only
        // once.
        var allConditions = sourceConditions.Union(destinationConditions);
        foreach (var condition in allConditions.OfType<IComparingConditionForPropValue>())
        {
            condition.ReassignValueIfItIsNecessary();
        }
    }

    private IEnumerable<IComparingCondition> GetComparingConditionsBy(IComparingConditionDefinitionEnd end)
    {
        // Only comparing conditions whose definition equals this instance are kept.
        return end.LinkDefinitionEnd.CompatibilityConditions
            .SelectMany(condition => condition.ComparingConditions)
            .Where(condition => Equals(condition.ComparingConditionDefinition, this));
    }

    public void UpdateOperation()
    {
        // The default type arises when neither end has qualifiers. Writing Data directly skips the
        // setter's metadata check.
        if (CurrentType == (PropertyDefinitionMixedComparisonType)0)
        {
            Data.Operation = 0;
        }
        else
        {
            // Min throws if the metadata lists no operations, so a non-default type needs at least
            // one operation.
            Operation = Metadata.ComparisonOperations.Select(operation => operation.Value).Min();
        }

        // Options are cleared after the operation is chosen, so no option bits from the previous
        // operation remain.
        Options = 0;
    }

    private IList<IPublisher> SubscribeCurrentType() => new List<IPublisher>
    {
        Source.PropertyQualifiers,
        Destination.PropertyQualifiers
    };

    private PropertyDefinitionMixedComparisonType DeriveCurrentType()
    {
        var containedPropertyDefinitionTypes = new HashSet<PropertyDefinitionMixedComparisonType>();

        foreach (var propertyQualifier in Source.PropertyQualifiers)
        {
            var compType = _registry.OwnershipPackageRegistry.GetComparisonType(propertyQualifier);
            containedPropertyDefinitionTypes.Add(compType);
        }

        foreach (var propertyQualifier in Destination.PropertyQualifiers)
        {
            var compType = _registry.OwnershipPackageRegistry.GetComparisonType(propertyQualifier);
            containedPropertyDefinitionTypes.Add(compType);
        }

        // Qualifiers of different comparison types across both ends are rejected. The exception
        // message ends with the type names joined by ", ".
        if (containedPropertyDefinitionTypes.Count > 1)
        {
            ThrowDifferentPropertyDefinitionTypesException(containedPropertyDefinitionTypes);
        }

        if (containedPropertyDefinitionTypes.Count == 1)
        {
            return containedPropertyDefinitionTypes.First();
        }

        // With no qualifiers on either end, the default (0) type is returned.
        return default;
    }

    private void ThrowDifferentPropertyDefinitionTypesException(
        HashSet<PropertyDefinitionMixedComparisonType> containedPropertyDefinitionTypes)
    {
        var message = StringResources.ComparingConditionDefinitionContainsFewPropertyTypesException;
        var strTypes = containedPropertyDefinitionTypes.Select(type => type.ToString())
            .Aggregate((left, right) => left + ", " + right);
        throw new ConditionContainsFewPropertyTypesException(message + strTypes);
    }

    public new string Name
    {
        get => ((IAbleToHaveNameData)Data).Name;
        set => ((IAbleToHaveNameData)Data).Name = value;
    }

    /// <summary>
    /// Maps data member change names to property change notifications. The data's "AbsoluteCode" is
    /// surfaced under the Code property.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        switch (memberName)
        {
            case nameof(Options):
                OnPropertyChanged(nameof(Options));
                break;
            case nameof(Operation):
                OnPropertyChanged(nameof(Operation));
                break;
            case nameof(IsMandatory):
                OnPropertyChanged(nameof(IsMandatory));
                break;
            case nameof(Name):
                OnPropertyChanged(nameof(Name));
                break;
            case "AbsoluteCode":
                OnPropertyChanged(nameof(Code));
                break;
        }
    }

    public new void Delete()
    {
        Data.PrivateDelete();
    }

    public IEnumerable<ICodeableApiObject> Siblings => Array.Empty<ICodeableApiObject>();

    public string Code
    {
        get => ((IAbleToHaveAbsoluteCodeData)Data).AbsoluteCode;
        set
        {
            // Only the other definitions of the same link definition are compared, so reassigning
            // this definition's own current code is allowed.
            if (GetOtherActualComparingConditionDefinitionCodes().Contains(value))
            {
                throw new CodificationException(StringResources.ComparingConditionDefinitionCodesMustBeUnique);
            }

            ((IAbleToHaveAbsoluteCodeData)Data).AbsoluteCode = value;
        }
    }

    private IEnumerable<string> GetOtherActualComparingConditionDefinitionCodes()
    {
        return LinkDefinition.ComparingConditionDefinitions
            .Where(comparingConditionDefinition => comparingConditionDefinition != this)
            .Select(comparingConditionDefinition => comparingConditionDefinition.Code);
    }

    public IAbleToHaveConflictData AbleToHaveConflictData => Data;

    public bool IsThereConflict()
    {
        // A conflict exists when another definition on the same link definition carries the same
        // code.
        return GetOtherActualComparingConditionDefinitionCodes().Contains(Code);
    }

    public Right? CalculateRight()
    {
        // The subscription is set up only on the first call, so right changes on the definitions
        // security data raise events for this object. Later calls just read the current right.
        if (_rightChangedEventProvider == null)
        {
            _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
            _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
        }

        return _registry.DefinitionsSecurity.Data.Right;
    }
}
