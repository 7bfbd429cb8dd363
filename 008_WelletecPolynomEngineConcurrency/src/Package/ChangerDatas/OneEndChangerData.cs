/*
 * Records a new value on a single-valued role end: Value is the new related identifier, NewValue
 * its live object and OldValue the previous identifier. The short constructor sets only Value, so
 * NewValue and OldValue stay at their defaults. GetIdentifiers yields the target and the new value
 * but not the old one. Clone uses the short form.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Metamodel.Xml;
using Welletec.Polynom.Tools.Extensions;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public partial class OneEndChangerData : RoleChangerData
    {
        public readonly CoreObjectIdentifier Value;
        public readonly object NewValue;
        public readonly CoreObjectIdentifier OldValue;

        public OneEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier value, CoreObjectIdentifier oldValue, object newValue, object oneEndMember, object targetObj) :
            base(target, index, oneEndMember, targetObj)
        {
            Value = value;
            NewValue = newValue;
            OldValue = oldValue;
        }

        public OneEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier value) : 
            base(target, index)
        {
            Value = value;
        }

        /// <summary>
        /// OldValue is not listed, so only the target and the new related object are reported.
        /// </summary>
        public override IEnumerable<CoreObjectIdentifier> GetIdentifiers()
        {
            yield return Target;
            yield return Value;
        }

        public override object Clone()
        {
            // The copy loses OldValue, NewValue, the member and the target object.
            return new OneEndChangerData(Target, Index, Value);
        }
    }
}
