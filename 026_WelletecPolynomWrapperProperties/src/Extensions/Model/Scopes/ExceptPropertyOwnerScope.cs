/*
 * Represents the items of a base scope with the items of an input scope removed. The difference is
 * computed at three levels. Item batches are filtered lazily against the input items and against
 * items already emitted. Identifier lists are subtracted through a hash set, and bulk membership
 * subtracts the input's matches from the base's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
  /// <summary>
  /// Область значений объектов, владеющих свойствами с исключением f(t) из всех элементов области.
  /// </summary>
  public class ExceptPropertyOwnerScope : DynamicPropertyOwnerScope, IExceptPropertyOwnerScope
  {
    #region Поля, свойства

    /// <summary>
    /// Область значений владельцев свойств гибкой области объектов по умолчанию.
    /// </summary>
    public override int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      var coreObjectId = CoreObjectIdentifier.Create(TypeId, ObjectId);
      // Cached under this scope's identifier and the owner type; on a miss the value is taken from
      // BaseScope.GetCount and stored.
      if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(coreObjectId, out var count))
      {
        return count;
      }
      count = BaseScope.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation);

      scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(coreObjectId, count);

      return count;
    }

    /// <summary>
    /// Область значений владельцев свойств гибкой области объектов по умолчанию.
    /// </summary>
    public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      // When the input scope is an IAllStandardReferences, the sequence ends at once and yields no
      // batches.
      if (InputScope is IAllStandardReferences)
      {
        yield break;
      }

      var inputScopeItems = new HashSet<IPropertyOwnerScopeItem>(
        InputScope.GetScopeItems<T>(scopeTemporaryCacheInformation).SelectMany(t => t));
      var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
      foreach (var scopeItems in BaseScope.GetScopeItems<T>(scopeTemporaryCacheInformation))
      {
        // Each base batch loses the input items and every item of earlier batches, keeping
        // original order. For batches [A,B] and [B,C] with input {C}, the first yields [A,B] and
        // the second an empty list.
        HashSet<IPropertyOwnerScopeItem> baseItems = new HashSet<IPropertyOwnerScopeItem>(scopeItems);
        baseItems.ExceptWith(inputScopeItems);
        baseItems.ExceptWith(outScopeItems);
        // Only a batch that is empty in the base is skipped; a batch emptied by filtering is still
        // yielded empty.
        if (scopeItems.Count != 0)
        {
          outScopeItems.UnionWith(scopeItems);
          yield return scopeItems.Where(t => baseItems.Contains(t)).ToList();
        }
      }
    }

    #endregion

    internal ExceptPropertyOwnerScope(IPropertiesModelRegistry registry, IPropertyOwnerScope baseScope,
      IPropertyOwnerScope inputScope) : 
      base(registry, baseScope, inputScope, nameof(ExceptPropertyOwnerScope))
    {
    }

    #region Методы, открытые

    public override IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      var list = new List<CoreObjectIdentifier>();
      
      var baseOwnerIdentifiers = BaseScope.GetOwnerIdentifiers<T>(cache, scopeTemporaryCacheInformation);
      
      var hashBase = new HashSet<CoreObjectIdentifier>(baseOwnerIdentifiers);
      
      var inputOwnerIdentifiers = InputScope.GetOwnerIdentifiers<T>(cache, scopeTemporaryCacheInformation);
      
      // Duplicates collapse in the hash set, and the result follows HashSet enumeration order, not
      // base order.
      hashBase.ExceptWith(inputOwnerIdentifiers);
      list.AddRange(hashBase);

      return list;
    }

    public override IEnumerable<IPropertyOwnerScopeItem> Contains(
      ICollection<IPropertyOwnerScopeItem> scopeItems,
      ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
      // Enumerable.Except is deferred and distinct, so each matching item appears at most once.
      return BaseScope.Contains(scopeItems, scopeTemporaryCacheInformation).Except(
        InputScope.Contains(scopeItems, scopeTemporaryCacheInformation));
    }

    public override void Traverse(int level)
    {
      // Both operands are traversed two levels deeper than this scope's own behavior.
      _propertyValueOwnersScopeBehavior.Traverse(level);
      BaseScope.Traverse(level + 2);
      InputScope.Traverse(level + 2);
    }

    #endregion
  }
}
