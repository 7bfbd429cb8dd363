/*
 * Classifies types as numeric by the TypeCode range SByte through Decimal, so char, bool and null
 * are non-numeric, while an enum reports its underlying integer code and counts as numeric.
 */
using System;

namespace Welletec.Plm.Common
{
    public class TypeHelper
    {
        public static bool ObjectIsNumeric(object obj) => TypeIsNumeric(obj?.GetType());
        
        public static TypeCode GetType(Type type) => Type.GetTypeCode(type);

        public static bool TypeIsNumeric(Type type) => TypeCodeIsNumeric(Type.GetTypeCode(type));

        public static bool TypeCodeIsNumeric(TypeCode type) => type >= TypeCode.SByte && type <= TypeCode.Decimal;
    }
}
