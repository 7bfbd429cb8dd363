/*
 * Records one change of an attribute value, keeping both the old and the new value. On rollback
 * the old value is written back through CoreObject and a value-changed notification is raised
 * after the restore. ToChangerData carries only the object identifier, the attribute index and the
 * data type code, not the values themselves.
 */
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Common.Identificable;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal class AttributeChanger : BaseChanger
    {
        public IRunTimeAttribute Attribute { get; }
        public object OldValue { get; }
        public object NewValue { get; }

        public AttributeChanger(ICoreObject target, IRunTimeAttribute attribute, object oldValue, object newValue) : base(target)
        {
            Attribute = attribute;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public override string ToString()
        {
            // Diagnostic text showing the target, attribute name, data type and both values.
            return string.Format("{0} [{1}] <{2}> change ({3}, {4})", Target, Attribute.Name, AttributeChangerData.GetDataType(Attribute), OldValue, NewValue);
        }

        /// <summary>
        /// Casting Target to CoreObject throws InvalidCastException for any other ICoreObject
        /// implementation.
        /// </summary>
        public override void Rollback(EventHelper events)
        {
            ((CoreObject)Target).SetAttribute(Attribute, OldValue);
            events.NotifyValueChanged(Target.Identifier, Attribute);
        }

        public override BaseChangerData ToChangerData()
        {
            return new AttributeChangerData(Target.ToCoreObjectIdentifier(), Attribute.Index, (int)AttributeChangerData.GetDataType(Attribute));
        }

        public override IEnumerable<ICoreObject> GetObjects()
        {
            yield return Target;
        }
    }
}
