/*
 * Declares three serializable exception types: one for an unknown value type id, one for an
 * unsupported comparison method and one for incompatible value types. Each has message
 * constructors and the protected SerializationInfo constructor used by runtime serialization. The
 * parameterless, id and method constructors build their messages from localized Resources strings.
 */
using System;
using System.Runtime.Serialization;

using Welletec.Extensions;

namespace Welletec.ComplexValues
{
    [Serializable]
    public class UnknownComplexValueTypeException : Exception
    {
        /// <summary>
        /// Passes the default localized text to the string constructor, so the message is never
        /// empty.
        /// </summary>
        public UnknownComplexValueTypeException() : this(Resources.UnknownComplexValueType) { }

        /// <param name="id">Идентификатор типа сложного значения.</param>
        public UnknownComplexValueTypeException(int id) : this(String.Format(Resources.ComplexValueTypeWithId_NotFound, id.ToString())) { }

        public UnknownComplexValueTypeException(string message) : base(message) { }
        public UnknownComplexValueTypeException(string message, Exception innerException) : base(message, innerException) { }
        protected UnknownComplexValueTypeException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class UnsupportedComparisonMethodException : Exception
    {
        /// <summary>
        /// The message contains the method's display name, obtained through the GetDisplayName
        /// extension from Welletec.Extensions.
        /// </summary>
        public UnsupportedComparisonMethodException(Data.ComparisonMethod method)
            : this(String.Format(Resources.UnsupportedComparisonMethod_, method.GetDisplayName())) { }

        public UnsupportedComparisonMethodException(string message) : base(message) { }
        public UnsupportedComparisonMethodException(string message, Exception innerException) : base(message, innerException) { }
        protected UnsupportedComparisonMethodException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class IncompatibleComplexValueTypeException : Exception
    {
        public IncompatibleComplexValueTypeException() : this(Resources.IncompatibleComplexValueTypes) { }
        public IncompatibleComplexValueTypeException(string message) : base(message) { }
        public IncompatibleComplexValueTypeException(string message, Exception innerException) : base(message, innerException) { }
        protected IncompatibleComplexValueTypeException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
