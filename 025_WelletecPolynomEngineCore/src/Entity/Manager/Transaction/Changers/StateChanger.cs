/*
 * Base for changes to an object's lifecycle state. It stores the state entered and supplies a
 * shared ToString and a GetObjects that yields only the target. Subclasses provide Rollback and
 * ToChangerData.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal abstract class StateChanger : BaseChanger
    {
        public ObjectState State { get; }

        protected StateChanger(ICoreObject target, ObjectState state) : base(target)
        {
            State = state;
        }

        public override string ToString()
        {
            return string.Format("{0} state = {1}", Target, State);
        }

        public override IEnumerable<ICoreObject> GetObjects()
        {
            yield return Target;
        }
    }
}
