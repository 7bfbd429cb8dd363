/*
 * Abstract base for changes on the many end of a role. It adds the item identifier, an optional
 * live item object and an integer action code. The short constructor leaves ItemObj null and,
 * through the base classes, also leaves the member and target object null. Move records always
 * pass 2 as the action.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Tools.Extensions;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public abstract class ManyEndChangerData : RoleChangerData
    {
        public readonly CoreObjectIdentifier Item;
        public readonly object ItemObj;
        public readonly int Action;

        protected ManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int action, object manyEndMember, object itemObj, object targetObj) :
            base(target, index, manyEndMember, targetObj)
        {
            Action = action;
            Item = item;
            ItemObj = itemObj;
        }

        protected ManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int action) : base(target, index)
        {
            Action = action;
            Item = item;
        }

    }
}
