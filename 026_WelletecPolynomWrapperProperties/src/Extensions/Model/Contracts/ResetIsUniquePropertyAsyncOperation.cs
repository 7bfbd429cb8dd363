/*
 * Clears the unique-value mark from the conceptual properties bound to a contract and, when that
 * contract is a concept, from those of all its sub-concepts too. Execute first turns the flag off
 * through the supplied setter. It then makes two passes over the shared ownership registry: the
 * first collects the owners for each contract property source and sums their counts into Max, and
 * the second resets each property and advances Current. A cancel ends the work quietly, and the
 * flag stays off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

public class ResetIsUniquePropertyAsyncOperation : AsyncOperation, IResetIsUniquePropertyAsyncOperation
{
  private readonly IContractPropertySource _contractPropertySource;
  private readonly IPropertiesModelRegistry _registry;
  private readonly Func<bool> _getIsUniqueFunc;
  private readonly Action<bool> _setIsUniqueFunc;

  public ResetIsUniquePropertyAsyncOperation(ISubscriptionsManager subscriptionsManager,
    IContractPropertySource contractPropertySource, IPropertiesModelRegistry registry,
    Func<bool> getIsUniqueFunc, Action<bool> setIsUniqueFunc)
    : base(subscriptionsManager)
  {
    _contractPropertySource = contractPropertySource;
    _registry = registry;
    _getIsUniqueFunc = getIsUniqueFunc;
    _setIsUniqueFunc = setIsUniqueFunc;
  }

  public override void Execute(CancellationToken cancellationToken)
  {
    // Runs only when uniqueness is allowed and the flag is currently on, so a second call after a
    // reset returns at once.
    if (!_contractPropertySource.IsUniqueEnabled || !_getIsUniqueFunc.Invoke()) return;

    try
    {
      _setIsUniqueFunc.Invoke(false);

      var propertySource = _contractPropertySource.PropertySource;
      var formulaTargetQualifier = _contractPropertySource.Contract;
      var concept = formulaTargetQualifier as IConcept;

      // A concept expands to itself plus every sub-concept, while a plain contract is handled
      // alone.
      var contracts = concept != null
        ? concept.SelfAndAllSubConcepts.Cast<IContract>()
        : new[] { formulaTargetQualifier };

      // Max is zeroed so that a total from an earlier run does not carry over; for example, two
      // contracts with 3 and 2 owners give a Max of 5.
      Max = 0;
      var map = new Dictionary<IContractPropertySource, ISet<IPropertyOwner>>();
      var registry = _registry.OwnershipPackageRegistry;

      foreach (var contract in contracts)
      {
        if (cancellationToken.IsCancellationRequested) throw new OperationAbortedException();

        var contractPropertySource = contract.GetContractPropertySource(propertySource);
        var owners = registry.GetAssignedPropertyValueOwners(contractPropertySource);

        // Определим максимально возможное значение для прогресса проверки.
        map.Add(contractPropertySource, owners);
        Max += owners.Count;
      }

      foreach (var kvp in map)
      {
        if (cancellationToken.IsCancellationRequested) throw new OperationAbortedException();

        var psource = kvp.Key;
        var properties = registry.GetAllConceptualProperties(psource, kvp.Value);

        foreach (var property in properties)
        {
          property.ResetUniqueValue();

          Current++;
        }
      }
    }
    catch (OperationAbortedException)
    {
      // ignored
    }
  }
}
