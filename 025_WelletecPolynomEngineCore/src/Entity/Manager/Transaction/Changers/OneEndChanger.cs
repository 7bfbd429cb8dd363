/*
 * Records a change of a single-valued reference, keeping the old and the new referenced object.
 * Rollback restores the old reference, and ToChangerData carries the new referenced object's
 * identifier with the role index.
 */
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal class OneEndChanger : RoleChanger
    {
        public ICoreObject OldValue { get; }
        public ICoreObject NewValue { get; }

        public OneEndChanger(ICoreObject target, IRunTimeRole role, ICoreObject oldValue, ICoreObject newValue) : base(target, role)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override string ToString()
        {
            return string.Format("{0} [{1}] change ({2}, {3})", Target, Role, OldValue, NewValue);
        }

        public override void Rollback(EventHelper events)
        {
            var targetObject = (CoreObject)Target;
            // The notification is raised before SetReference restores the old value.
            // AttributeChanger does the opposite, notifying after the value is written back.
            events.NotifyValueChanged(targetObject.Identifier, Role);
            targetObject.SetReference(Role, OldValue);
        }

        public override BaseChangerData ToChangerData()
        {
            return new OneEndChangerData(Target.ToCoreObjectIdentifier(), Role.Index, NewValue.ToCoreObjectIdentifier());
        }

        /// <summary>
        /// Both the owner and the newly referenced object are reported as touched.
        /// </summary>
        public override IEnumerable<ICoreObject> GetObjects()
        {
            yield return Target;
            yield return NewValue;
        }
    }
}
