/*
 * Records a change to one attribute of a core object: the target, the attribute index, a data type
 * code and the old and new values. The full constructor derives the type code from the attribute.
 * The short one takes the code directly and is what Clone uses, so a clone keeps only the target,
 * index and type and drops the values, member and target object.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public partial class AttributeChangerData : MemberChangerData
    {
        /// <summary>
        /// The int form of the RunTimePrimitiveDataType chosen by GetDataType, or the value passed
        /// to the short constructor.
        /// </summary>
        public readonly int DataType;

        public readonly object NewValue;
        public readonly object OldValue;

        public AttributeChangerData(CoreObjectIdentifier target, IRunTimeAttribute attribute, object oldValue, object newValue, object attributeMember, object targetObj) :
            base(target, attribute.Index, attributeMember, targetObj)
        {
            DataType = (int)GetDataType(attribute);
            NewValue = newValue;
            OldValue = oldValue;
        }

        public AttributeChangerData(CoreObjectIdentifier target, short index, int dataType) :
            base(target,index)
        {
            DataType = dataType;
        }

        /// <summary>
        /// An attribute change involves only its target object.
        /// </summary>
        public override IEnumerable<CoreObjectIdentifier> GetIdentifiers()
        {
            yield return Target;
        }

        public override object Clone()
        {
            return new AttributeChangerData(Target, Index, DataType);
        }

        /// <summary>
        /// Enumerated attributes map to Integer, primitive attributes keep their own type, and
        /// anything else maps to Binary. The enumerated check comes first, so an attribute
        /// implementing both interfaces counts as Integer.
        /// </summary>
        private static RunTimePrimitiveDataType GetDataType(IRunTimeAttribute attribute)
        {
            return attribute is IRunTimeEnumeratedAttribute
                ? RunTimePrimitiveDataType.Integer
                : (attribute is IRunTimePrimitiveAttribute
                    ? ((IRunTimePrimitiveAttribute)attribute).DataType
                    : RunTimePrimitiveDataType.Binary);
        }
    }
}
