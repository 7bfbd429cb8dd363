/*
 * Attributes mark a property or field as a column, with an optional name and flags, and an
 * exception type covers mapping errors.
 */
using System;

namespace Welletec.Plm.Common.Mapping
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute() : this(null, false) { }

        public ColumnAttribute(string name) : this(name, false) { }

        /// <summary>
        /// This constructor is protected, so AllowNull is true only through
        /// ColumnNullableAttribute; the public constructors always pass false, and Name stays null
        /// when none is given.
        /// </summary>
        protected ColumnAttribute(string name, bool allowNull)
        {
            Name = name;
            AllowNull = allowNull;
        }

        public string Name { get; }

        public bool AllowNull { get; }

        public bool IsLong { get; set; }

        public bool IsUnicode { get; set; }
    }

    public class ColumnNullableAttribute : ColumnAttribute
    {
        public ColumnNullableAttribute() : base(null, true) { }

        public ColumnNullableAttribute(string name) : base(name, true) { }
    }

    public class DbMapperException : Exception
    {
        public DbMapperException(string message) : base(message) { }
    }
}
