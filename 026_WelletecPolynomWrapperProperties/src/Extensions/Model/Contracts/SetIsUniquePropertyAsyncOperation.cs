/*
 * Marks unique values on the conceptual properties bound to a contract and, for a concept, on
 * those of all its sub-concepts. Execute first switches the flag on through the supplied setter,
 * then collects the owners for each contract property source while summing their counts into Max.
 * It then walks the properties of each entry and advances Current once per property. Cancellation
 * is checked per contract, per entry and per property. On a cancel, only the flag is switched back
 * off, and values already marked stay as they are.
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

public class SetIsUniquePropertyAsyncOperation : AsyncOperation, ISetIsUniquePropertyAsyncOperation
{
  private readonly IContractPropertySource _contractPropertySource;
  private readonly IPropertiesModelRegistry _registry;
  private readonly Func<bool> _getIsUniqueFunc;
  private readonly Action<bool> _setIsUniqueFunc;

  public SetIsUniquePropertyAsyncOperation(ISubscriptionsManager subscriptionsManager,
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
    // Runs only when uniqueness is allowed and the flag is still off, so the call does nothing if
    // the flag is already set.
    if (!_contractPropertySource.IsUniqueEnabled || _getIsUniqueFunc.Invoke()) return;

    try
    {
      // The flag is set before values are marked; after a cancel it is turned off again.
      _setIsUniqueFunc.Invoke(true);

      var propertySource = _contractPropertySource.PropertySource;
      var formulaTargetQualifier = _contractPropertySource.Contract;
      var concept = formulaTargetQualifier as IConcept;

      var contracts = concept != null
        ? concept.SelfAndAllSubConcepts.Cast<IContract>()
        : new[] { formulaTargetQualifier };

      var map = new Dictionary<IContractPropertySource, ISet<IPropertyOwner>>();
      var registry = _registry.OwnershipPackageRegistry;

      foreach (var contract in contracts)
      {
        if (cancellationToken.IsCancellationRequested) throw new OperationAbortedException();

        var contractPropertySource = contract.GetContractPropertySource(propertySource);
        var owners = registry.GetAssignedPropertyValueOwners(contractPropertySource);

        // Определим максимально возможное значение для прогресса проверки.
        map.Add(contractPropertySource, owners);
        // Each contract adds its owner count to Max; for example, counts of 4 and 1 add 5.
        Max += owners.Count;
      }

      foreach (var kvp in map)
      {
        if (cancellationToken.IsCancellationRequested) throw new OperationAbortedException();

        var psource = kvp.Key;
        var properties = registry.GetAllConceptualProperties(psource, kvp.Value);

        foreach (var property in properties)
        {
          if (cancellationToken.IsCancellationRequested) throw new OperationAbortedException();
          // Properties without a value are skipped, yet Current still advances for them so the
          // progress keeps moving.
          if (property.Value != null) property.SetUniqueValue();

          Current++;
        }
      }
    }
    catch (OperationAbortedException)
    {
      // Cancelled part way: the flag goes back off.
      _setIsUniqueFunc.Invoke(false);
    }
  }
}
