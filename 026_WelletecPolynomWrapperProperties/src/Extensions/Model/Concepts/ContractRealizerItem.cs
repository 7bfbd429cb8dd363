using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
  /// <summary>
  /// Структура описывает элемент области действия так. чтобы он мог быть добавлен в область действия 
  /// родительского контракта или содержимое области переопределения подкласса.
  /// </summary>
  public readonly struct ContractRealizerItem : IEquatable<ContractRealizerItem>
  {
    private readonly Guid _contractId; // Идентификатор контракта, который определил этот элемент области действия

    /// <summary>
    /// Элемент области действия.
    /// </summary>
    public readonly IPropertyOwnerScopeItem Item;

    /// <summary>
    /// The struct keeps no null check, so Equals and GetHashCode dereference Item and will throw if
    /// it is null.
    /// </summary>
    public ContractRealizerItem(Guid contractId, IPropertyOwnerScopeItem item)
    {
      _contractId = contractId;
      Item = item;
    }

    /// <summary>
    /// Two items are equal only when both the contract and the scope item identifier match, so the
    /// same item coming from two contracts stays distinct.
    /// </summary>
    public bool Equals(ContractRealizerItem other)
    {
      return _contractId == other._contractId && Item.Identifier.Equals(other.Item.Identifier);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // unchecked lets the multiply wrap on overflow instead of throwing; 53 mixes the contract
        // hash so swapped parts rarely collide.
        return 53 * _contractId.GetHashCode() + Item.Identifier.GetHashCode();
      }
    }
  }
}
