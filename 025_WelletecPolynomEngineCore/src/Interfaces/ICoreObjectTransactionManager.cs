/*
 * Enumerates core object transactions, begins new ones, and can report a failure. It takes one
 * write call per kind of change: object state, primitive attribute value, one-end role value,
 * many-end add or remove, association-class end, reordering within a many end, and rights.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ICoreObjectTransactionManager : IEnumerable<ICoreObjectTransaction>
  {
    bool HasChanges { get; }

    ICoreObjectTransaction BeginTransaction();

    void FailureTransaction();

    void WriteChangesObject(ICoreObject coreObject, ObjectState state);

    void WriteChangesPrimitiveMember(ICoreObject owner, IRunTimeAttribute member, object oldValue, object newValue);

    void WriteChangesOneEndMember(ICoreObject owner, IRunTimeRole role, ICoreObject oldValue, ICoreObject newValue);

    /// <summary>
    /// type is a RepositoryTransactionAction that selects the kind of many-end change; both the
    /// owning member and the affected item are passed.
    /// </summary>
    void WriteChangesManyEndMember(RepositoryTransactionAction type, ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember,
      ICoreObject item);

    void WriteChangesToAssociationClassEnd(RepositoryTransactionAction type, ICoreObject owner, IRunTimeRole member, IManyEndMember manyEndMember,
      ICoreObject item, ICoreObject associationClassObject);

    /// <summary>
    /// A reorder is recorded as the item's extended identifier together with its old and new index.
    /// </summary>
    void WriteOrderedManyEndMember(ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember,
      CoreObjectIdentifierEx item, int oldIndex, int newIndex);

    void WriteChangesRight(IIdentificable objIdentifier);
  }
}
