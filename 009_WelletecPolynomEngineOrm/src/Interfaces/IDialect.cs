using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> Диалект SQL-языка. </summary>
public interface IDialect
{
    /// <summary>
    /// Punctuation tokens of the dialect, so that generated SQL does not hard-code them.
    /// </summary>
    string ClosedParen { get; }

    string Comma { get; }

    string CommaSpace { get; }

    string OpenParen { get; }

    // maximum length for DbType.Binary data type

    int MaxSizeForBlob { get; }

    // maximum length for DbType.String and DbType.StringFixedLength data type
    // as would appear in a where clause ex: select * from Address where City = ?;

    int MaxSizeForClob { get; }

    // maximum length for DbType.String and DbType.StringFixedLength data type

    int MaxSizeForLengthLimitedString { get; }

    /// <summary>
    /// Prefix that marks temporary table names.
    /// </summary>
    string VirtualTableNamePrefix { get; }

    /// <summary>
    /// Name prefixes for generated primary keys and indexes.
    /// </summary>
    string PrimaryKeyPrefix { get; }

    string IndexPrefix { get; }

    /// <summary>
    /// Extra column text, depending on whether the column is an identity column.
    /// </summary>
    string ColumnAdditionalString(bool isIdentity);

    /// <summary>
    /// SQL type name for a DbType; length, precision and scale are used only by types that take
    /// them, and zero means not given.
    /// </summary>
    string ColumnTypeName
        (DbType typecode, int length = 0, int precision = 0, int scale = 0);

    /// <summary>
    /// Reverse of ColumnTypeName: maps a database type name back to a DbType.
    /// </summary>
    DbType GetColumnType(string columnType);

    /// <summary>
    /// Adds the parameter marker of the dialect to a bare parameter name.
    /// </summary>
    string FormatNameForParameter(string parameterName);

    /// <summary> Окружить выражение для защиты от зарезервированных слов SQL-языка. </summary>
    /// <param name="expression"> Выражение. </param>
    string Quote(string expression);

    /// <summary> Функция в стропчных выражениях для приведения выражения к нижнему регистру. </summary>
    /// <param name="expression"> Выражение. </param>
    string Lower(string expression);

    /// <summary> Функция в стропчных выражениях для приведения выражения к верхнему регистру. </summary>
    /// <param name="expression"> Выражение. </param>
    string Upper(string expression);
}
