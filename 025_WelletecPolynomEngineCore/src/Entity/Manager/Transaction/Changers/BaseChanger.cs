/*
 * Base for the undo records of a transaction. Each changer names its target object, can undo its
 * change while raising events, converts itself to a ChangerData form and lists the objects it
 * touches.
 */
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal abstract class BaseChanger
    {
        public ICoreObject Target { get; }

        protected BaseChanger(ICoreObject target)
        {
            Target = target;
        }

        public abstract void Rollback(EventHelper events);

        public abstract BaseChangerData ToChangerData();

        public abstract IEnumerable<ICoreObject> GetObjects();
    }
}
