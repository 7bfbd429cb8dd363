/*
 * Role member on the many side and a publisher. It holds an internal collection and can add,
 * remove, move, index and test items by object or by identifier. Notifications can be muted.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.DataLayer;
using IPublisher = Welletec.Polynom.Common.Subscriptions.IPublisher;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface IManyEndMember : IRoleMember, IPublisher
  {
    IManyEndCollection InternalItems { get; }

    bool CancelNotifications { get; set; }

    IManyEndCollection FetchItems(DataObjectLoadType loadType);

    /// <summary>
    /// Takes explicit flags for change tracking and access checking; InnerClear takes neither.
    /// </summary>
    void Clear(bool trackChanges, bool checkAccess);

    void ItemsOnItemRightChanged();

    IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    bool Contains(CoreObjectIdentifier id);

    void Add(ICoreObject obj);

    bool Remove(ICoreObject obj);

    bool Remove(CoreObjectIdentifier key);

    int IndexOf(ICoreObject obj);

    int IndexOf(CoreObjectIdentifier identifier);

    IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers();

    /// <summary>
    /// Takes the old and new positions and returns a CoreObjectIdentifierEx.
    /// </summary>
    CoreObjectIdentifierEx Move(int oldIndex, int newIndex);

    bool Any();

    void AddRange(IEnumerable<ICoreObject> collection);
    
    void RemoveRange(IEnumerable<ICoreObject> collection);

    ICoreObject this[int index] { get; }

    ICoreObject this[CoreObjectIdentifier key] { get; }

    int RawCount { get; }

    void InnerClear();
  }
}
