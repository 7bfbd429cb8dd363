/*
 * Validates a value before it is assigned to an attribute, by dispatching on the attribute's
 * runtime kind and then its primitive data type to a checker for each type. Among the checkers,
 * the string one enforces a length limit and reports a violation with a CoreException. An
 * unrecognised primitive data type raises ArgumentException.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    /// <summary>
    /// Содержит методы проверки типа передаваемого значения для установки атрибута.
    /// </summary>
    internal static class AttributeSetValueHandler
    {
        /// <summary>
        /// Проверяет значение для установки атрибута.
        /// </summary>
        /// <param name="attr">Атрибут.</param>
        /// <param name="value">Значение.</param>
        public static void CheckValue(this IRunTimeAttribute attr, object value)
        {
            // Enumerated attributes are tested first and routed to the integer check, so this
            // branch takes precedence over the data-type switch for any attribute implementing
            // both interfaces.
            if (attr is IRunTimeEnumeratedAttribute)
            {
                CheckIntegerValue(attr, value);
                return;
            }
            // Attributes that are neither enumerated nor primitive return here without any check
            // of the value.
            var primitiveAttr = attr as IRunTimePrimitiveAttribute;
            if (primitiveAttr == null)
                return;
            // Binary and Image share one checker, and every other listed type has its own.
            switch (primitiveAttr.DataType)
            {
                case RunTimePrimitiveDataType.Integer:
                    CheckIntegerValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.Long:
                    CheckLongValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.Double:
                    CheckDoubleValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.String:
                    CheckStringValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.Boolean:
                    CheckBooleanValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.Rtf:
                    CheckRtfValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.DateTime:
                    CheckDateTimeValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.Binary:
                case RunTimePrimitiveDataType.Image:
                    CheckBinaryValue(primitiveAttr, value);
                    break;
                case RunTimePrimitiveDataType.Guid:
                    CheckGuidValue(primitiveAttr, value);
                    break;

                // A data type missing from the cases above is rejected with ArgumentException
                // rather than passed through unchecked.
                default:
                    throw new ArgumentException("DataType");
            }
        }

        private static void CheckIntegerValue(this IRunTimeAttribute attr, object value)
        {
        }

        private static void CheckLongValue(this IRunTimeAttribute attr, object value)
        {
        }

        private static void CheckDoubleValue(this IRunTimePrimitiveAttribute attr, object value)
        {
        }

        private static void CheckStringValue(this IRunTimePrimitiveAttribute attr, object value)
        {
            // The limit is PersistentDataSize when it is positive, otherwise 2000 characters. For
            // example, a size of 0 with a 2500-character string throws, and a size of 50 with a
            // 40-character string passes.
            var maxLength = attr.PersistentDataSize > 0 ? attr.PersistentDataSize : 2000;
            var stringValue = value as string;
            // Values that are not strings, including null, skip the length check.
            if (stringValue != null)
            {
                // The comparison is strict, so a string exactly maxLength characters long is
                // accepted, and the error message is formatted with the limit.
                if (maxLength < stringValue.Length)
                    throw new CoreException(string.Format(Resources.ErrorStrings.MaximumNumberOfCharacters, maxLength));
            }
        }

        private static void CheckBooleanValue(this IRunTimePrimitiveAttribute attr, object value)
        {
        }

        private static void CheckRtfValue(this IRunTimePrimitiveAttribute attr, object value)
        {
        }
        private static void CheckDateTimeValue(this IRunTimePrimitiveAttribute attr, object value)
        {
        }
        private static void CheckBinaryValue(this IRunTimePrimitiveAttribute attr, object value)
        {
        }

        private static void CheckGuidValue(this IRunTimePrimitiveAttribute attr, object value)
        {
        }
    }
}
