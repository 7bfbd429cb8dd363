/*
 * Reads query results one row at a time, with values looked up by field name or by ordinal. Most
 * typed getters return nullable values, but GetString returns a plain reference. Read moves to the
 * next row, and the reader is disposable.
 */
using System;

namespace Welletec.Polynom.Sql
{
    public interface IPolynomSqlReader : IDisposable
    {
        DateTime? GetDateTime(string fieldName);

        decimal? GetDecimal(string fieldName);

        double? GetDouble(string fieldName);

        Type GetFieldType(string fieldName);

        Guid? GetGuid(string fieldName);

        short? GetInt16(string fieldName);

        int? GetInt32(string fieldName);

        long? GetInt64(string fieldName);

        string GetName(int i);

        int GetOrdinal(string fieldName);

        string GetString(string fieldName);

        object GetValue(string fieldName);

        bool IsDbNull(string fieldName);

        int FieldCount { get; }

        object this[int i] { get; }

        object this[string fieldName] { get; }

        void Close();

        bool Read();
    }
}
