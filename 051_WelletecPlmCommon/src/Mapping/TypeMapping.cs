using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Welletec.Plm.Common.Mapping
{
    /// <summary>
    /// Reads the mapped column values of one object into an array, in column order.
    /// </summary>
    public interface ITypeMapper<T>
    {
        void ReadValues(T obj, object?[] values);
    }

    /// <summary>
    /// Ordered list of columns read from objects of type T.
    /// </summary>
    public class TypeMapping<T>
    {
        public List<ColumnMapping> Columns { get; } = new();

        /// <summary>
        /// Maps every public readable instance property, named by its ColumnAttribute or else by the property.
        /// </summary>
        public TypeMapping<T> MapAllColumns()
        {
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var attribute = property.GetCustomAttribute<ColumnAttribute>();
                var parameter = Expression.Parameter(typeof(T), "x");
                Columns.Add(new ColumnMapping
                {
                    Name = attribute?.Name ?? property.Name,
                    ColumnType = GetDbType(property.PropertyType),
                    Accessor = Expression.Lambda(Expression.Property(parameter, property), parameter),
                    IsLong = attribute?.IsLong ?? false,
                    IsUnicode = attribute?.IsUnicode ?? false
                });
            }

            return this;
        }

        private static DbType GetDbType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);
            if (type == typeof(Guid))
                return DbType.Guid;
            if (type == typeof(byte[]))
                return DbType.Binary;

            return Type.GetTypeCode(type) switch
            {
                TypeCode.Boolean => DbType.Boolean,
                TypeCode.Byte => DbType.Byte,
                TypeCode.SByte => DbType.SByte,
                TypeCode.Int16 => DbType.Int16,
                TypeCode.UInt16 => DbType.UInt16,
                TypeCode.Int32 => DbType.Int32,
                TypeCode.UInt32 => DbType.UInt32,
                TypeCode.Int64 => DbType.Int64,
                TypeCode.UInt64 => DbType.UInt64,
                TypeCode.Single => DbType.Single,
                TypeCode.Double => DbType.Double,
                TypeCode.Decimal => DbType.Decimal,
                TypeCode.DateTime => DbType.DateTime,
                TypeCode.String => DbType.String,
                TypeCode.Char => DbType.StringFixedLength,
                _ => DbType.Object
            };
        }
    }
}
