/*
 * Base for changes to a multi-valued role. It adds the affected collection and the single item
 * involved to the target and role.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal abstract class ManyEndChanger : RoleChanger
    {
        public ICoreObjectCollection Collection { get; }
        public ICoreObject Item { get; }

        protected ManyEndChanger(ICoreObject target, IRunTimeRole role, ICoreObjectCollection collection, ICoreObject item) : base(target, role)
        {
            Collection = collection;
            Item = item;
        }
    }
}
