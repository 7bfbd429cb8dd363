/*
 * Collection behind a many end, tied to a classifier, an owning member and a member key. It can
 * mute notifications and report whether it is a copy. It fills from a DataObjectCollection,
 * returns source objects for a load type, returns a wrapper collection, and replaces one extended
 * identifier with another.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface IManyEndCollection : ICoreObjectCollection
  {
    IRunTimeClassifier Classifier { get; }

    IManyEndMember Owner { get; }

    bool CancelNotifications { get; set; }

    DataObjectMemberKey OwnerMemberKey { get; }

    bool IsCopy { get; }

    IReadOnlyList<ICoreObject> GetSourceObjects(DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    void FromDataCollection(DataObjectCollection dataCollection);

    /// <summary>
    /// canCreate defaults to true.
    /// </summary>
    ICoreObjectCollection GetWrapperCollection(bool canCreate = true);

    void Replace(CoreObjectIdentifierEx oldIndextifierEx, CoreObjectIdentifierEx newIndentifierEx);
  }
}
