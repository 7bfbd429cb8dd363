/*
 * Base SQL dialect holding the punctuation, size limits and name prefixes that SQL generation
 * reads. It also keeps a map from DbType codes, optionally with a capacity, to column type names,
 * which subclasses fill through RegisterColumnType, and it quotes identifiers with a per-instance
 * cache. Subclasses change the quote characters, register types and set the limits left at 0 here.
 * Clone is a shallow copy, so clones share the type map and the quote cache with the original.
 */
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    /// <summary>
    /// Диалект SQL.
    /// </summary>
    internal abstract class Dialect : IDialect
    {
        private readonly TypeNames _typeNames;

        protected Dialect()
        {
            _typeNames = new TypeNames();

            // Parameters get a ":" prefix unless a subclass changes it; MaxStringLength stays 2000
            // because its property is get-only.
            ParameterNamePrefix = ":";
            ClosedParen = ")";
            Comma = ",";
            CommaSpace = ", ";
            OpenParen = "(";
            MaxStringLength = 2000;
        }

        /// <summary>
        /// Both quote characters default to a double quote; a dialect with different delimiters
        /// overrides them.
        /// </summary>
        protected virtual char CloseQuote { get; } = '"';

        protected virtual char OpenQuote { get; } = '"';

        /// <summary>
        /// Регистрирует имя типа колонки.
        /// </summary>
        /// <param name="code">Код типа.</param>
        /// <param name="name">Имя.</param>
        protected virtual void RegisterColumnType(System.Data.DbType code, string name)
        {
            _typeNames.Put(code, name);
        }

        /// <summary>
        /// Регистрирует имя типа колонки.
        /// </summary>
        /// <param name="code">Код типа.</param>
        /// <param name="capacity">Длина.</param>
        /// <param name="name">Имя.</param>
        protected virtual void RegisterColumnType(System.Data.DbType code, int capacity, string name)
        {
            _typeNames.Put(code, capacity, name);
        }

        public string ClosedParen { get; }

        public string Comma { get; }

        public string CommaSpace { get; }

        public string OpenParen { get; }

        public int MaxStringLength { get; }

        public int MaxPrecision { get; protected set; }

        public int MaxScale { get; protected set; }

        public int MaxSizeForAnsiClob { get; protected set; }

        public int MaxSizeForBlob { get; protected set; }

        public int MaxSizeForClob { get; protected init; }

        public int MaxSizeForLengthLimitedAnsiString { get; protected set; }

        public int MaxSizeForLengthLimitedBinary { get; protected set; }

        public int MaxSizeForLengthLimitedString { get; protected set; }

        public string ParameterNamePrefix { get; protected set; }

        public string VirtualTableNamePrefix { get; protected set; }

        public string PrimaryKeyPrefix
        {
            get { return "PK_"; }
        }

        public string IndexPrefix
        {
            get { return "IDX_"; }
        }

        public virtual string ColumnAdditionalString(bool isIdentity)
        {
            return string.Empty;
        }

        public virtual string ColumnTypeName(DbType typecode, int length = 0, int precision = 0, int scale = 0)
        {
            // Lookup goes to the registered map; length, precision and scale default to 0 when the
            // caller has none.
            return _typeNames.Get(typecode, length, precision, scale);
        }

        public DbType GetColumnType(string columnType)
        {
            return _typeNames.GetByString(columnType);
        }

        public virtual string FormatNameForParameter(string parameterName)
        {
            // With the default prefix, id becomes :id.
            return ParameterNamePrefix + parameterName;
        }

        private readonly Dictionary<string, string> _quotas = new();

        public string Quote(string expression)
        {
            // Null and empty strings skip the cache, since a dictionary cannot take a null key,
            // and come back as just the two quote characters.
            if (string.IsNullOrEmpty(expression))
                return $"{OpenQuote}{expression}{CloseQuote}";
            // The lock serializes access to the cache, which clones share; entries are never
            // removed, so it grows by one per distinct expression.
            lock (_quotas)
            {
                if (_quotas.TryGetValue(expression, out var quota))
                    return quota;
                quota = $"{OpenQuote}{expression}{CloseQuote}";
                _quotas.Add(expression, quota);
                return quota;
            }
        }

        public virtual string Lower(string expression)
        {
            // The base dialect returns an empty string, so a dialect that needs case conversion
            // must override Lower and Upper.
            return string.Empty;
        }

        public virtual string Upper(string expression)
        {
            return string.Empty;
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone reuses _typeNames and _quotas.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
