using System.Data;
using Welletec.Polynom.Engine.Orm.DbSchema;

namespace Welletec.Polynom.Engine.Orm.Dialects
{
    /// <summary>
    /// Диалект SQL Server: bracketed names, "@" parameters, "#" temporary tables, T-SQL type names.
    /// </summary>
    internal class SqlServerDialect : Dialect
    {
        public SqlServerDialect()
        {
            ParameterNamePrefix = "@";
            VirtualTableNamePrefix = "#";
            MaxSizeForLengthLimitedString = 4000;
            MaxSizeForLengthLimitedAnsiString = 8000;
            MaxSizeForLengthLimitedBinary = 8000;
            MaxSizeForBlob = int.MaxValue;
            MaxSizeForClob = int.MaxValue / 2;
            MaxSizeForAnsiClob = int.MaxValue;
            MaxPrecision = 38;
            MaxScale = 38;

            RegisterColumnType(DbType.Boolean, "bit");
            RegisterColumnType(DbType.Byte, "tinyint");
            RegisterColumnType(DbType.SByte, "smallint");
            RegisterColumnType(DbType.Int16, "smallint");
            RegisterColumnType(DbType.UInt16, "int");
            RegisterColumnType(DbType.Int32, "int");
            RegisterColumnType(DbType.UInt32, "bigint");
            RegisterColumnType(DbType.Int64, "bigint");
            RegisterColumnType(DbType.UInt64, "decimal(20, 0)");
            RegisterColumnType(DbType.Single, "real");
            RegisterColumnType(DbType.Double, "float");
            RegisterColumnType(DbType.Decimal, "decimal(19, 5)");
            RegisterColumnType(DbType.Decimal, 38, "decimal($p, $s)");
            RegisterColumnType(DbType.Currency, "money");
            RegisterColumnType(DbType.String, "nvarchar(max)");
            RegisterColumnType(DbType.String, MaxSizeForLengthLimitedString, "nvarchar($l)");
            RegisterColumnType(DbType.AnsiString, "varchar(max)");
            RegisterColumnType(DbType.AnsiString, MaxSizeForLengthLimitedAnsiString, "varchar($l)");
            RegisterColumnType(DbType.StringFixedLength, "nchar(1)");
            RegisterColumnType(DbType.StringFixedLength, MaxSizeForLengthLimitedString, "nchar($l)");
            RegisterColumnType(DbType.AnsiStringFixedLength, "char(1)");
            RegisterColumnType(DbType.AnsiStringFixedLength, MaxSizeForLengthLimitedAnsiString, "char($l)");
            RegisterColumnType(DbType.Binary, "varbinary(max)");
            RegisterColumnType(DbType.Binary, MaxSizeForLengthLimitedBinary, "varbinary($l)");
            RegisterColumnType(DbType.Guid, "uniqueidentifier");
            RegisterColumnType(DbType.DateTime, "datetime");
            RegisterColumnType(DbType.DateTime2, "datetime2");
            RegisterColumnType(DbType.DateTimeOffset, "datetimeoffset");
            RegisterColumnType(DbType.Date, "date");
            RegisterColumnType(DbType.Time, "time");
            RegisterColumnType(DbType.Xml, "xml");
        }

        protected override char OpenQuote => '[';

        protected override char CloseQuote => ']';

        public override string ColumnTypeName(DbType typecode, int length = 0, int precision = 0, int scale = 0)
        {
            return base.ColumnTypeName(typecode, typecode == DbType.Decimal ? precision : length, precision, scale);
        }

        public override string ColumnAdditionalString(bool isIdentity)
        {
            return isIdentity ? " IDENTITY(1,1)" : string.Empty;
        }

        public override string Lower(string expression)
        {
            return $"LOWER({expression})";
        }

        public override string Upper(string expression)
        {
            return $"UPPER({expression})";
        }
    }
}
