/*
 * Records one add or remove on an unordered many end of an association class, carrying the
 * association class object alongside the target and the item. Besides the base changer's data, it
 * serializes that third object's identifier and reports all three objects as touched by the
 * change.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal class AssociationClassManyEndChanger : UnorderedManyEndChanger
    {
        public ICoreObject AssociationdObj { get; }

        public AssociationClassManyEndChanger(ICoreObject target, IRunTimeRole role, ManyEndAction action,
            ICoreObjectCollection collection, ICoreObject item, ICoreObject associationdObj) : base(target, role, action, collection, item)
        {
            AssociationdObj = associationdObj;
        }

        public override BaseChangerData ToChangerData()
        {
            // The action enum is stored as its int value and the role by its index, so the data
            // holds only identifiers and numbers.
            return new AssociationClassManyEndChangerData(Target.ToCoreObjectIdentifier(), Role.Index, Item.ToCoreObjectIdentifier(), (int) Action, AssociationdObj.ToCoreObjectIdentifier());
        }

        public override string ToString()
        {
            return $"{Target} [{Role}] {Action} ({Item}, {AssociationdObj})";
        }

        public override IEnumerable<ICoreObject> GetObjects()
        {
            yield return Target;
            yield return Item;
            yield return AssociationdObj;
        }
    }
}
