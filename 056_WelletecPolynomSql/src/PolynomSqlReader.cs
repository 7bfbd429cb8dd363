/*
 * Wraps an IDataReader so fields can be read by name, caching each name's ordinal on first lookup.
 * Typed getters return null for a database NULL and otherwise convert the value; Guid and integer
 * conversion is left to the driver. Dispose and Close both dispose the underlying reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
	internal class PolynomSqlReader : IPolynomSqlReader
	{
		private readonly IDriver _driver;
		private readonly IDataReader _dataReader;
		/// <summary>
		/// Field-name-to-ordinal cache, filled lazily by DetectOrdinal.
		/// </summary>
		private readonly Dictionary<string, int> _fields = new Dictionary<string, int>();

		public PolynomSqlReader(IDriver driver, IDataReader dataReader)
		{
			_driver = driver;
			_dataReader = dataReader;
		}

		/// <summary>
		/// The first call for a name asks the data reader and stores the result, and later calls
		/// use the dictionary. The dictionary compares keys case-sensitively, so names that differ
		/// only in case each get their own entry.
		/// </summary>
		private int DetectOrdinal(string fieldName)
		{
			if (_fields.TryGetValue(fieldName, out var no))
				return no;
			no = _dataReader.GetOrdinal(fieldName);
			_fields[fieldName] = no;
			return no;
		}

		public DateTime? GetDateTime(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			if (v == DBNull.Value)
				return null;
			return Convert.ToDateTime(v);
		}

		public decimal? GetDecimal(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			if (v == DBNull.Value)
				return null;
			return Convert.ToDecimal(v);
		}

		public double? GetDouble(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			if (v == DBNull.Value)
				return null;
			return Convert.ToDouble(v);
		}

		public Type GetFieldType(string fieldName)
		{
			return _dataReader.GetFieldType(DetectOrdinal(fieldName));
		}

		public Guid? GetGuid(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			if (v == DBNull.Value)
				return null;
			return _driver.ConvertToGuid(v);
		}

		public short? GetInt16(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			if (v == DBNull.Value)
				return null;
			return _driver.ConvertToInt16(v);
		}

		public int? GetInt32(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			if (v == DBNull.Value)
				return null;
			return _driver.ConvertToInt32(v);
		}

		public long? GetInt64(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			if (v == DBNull.Value)
				return null;
			return _driver.ConvertToInt64(v);
		}

		public string GetName(int i)
		{
			return _dataReader.GetName(i);
		}

		public int GetOrdinal(string fieldName)
		{
			return DetectOrdinal(fieldName);
		}

		public string GetString(string fieldName)
		{
			var v = _dataReader.GetValue(DetectOrdinal(fieldName));
			// Returns null for NULL even though the return type is a non-nullable string.
			if (v == DBNull.Value)
				return null!;
			return Convert.ToString(v);
		}

		public object GetValue(string fieldName)
		{
			return _dataReader.GetValue(DetectOrdinal(fieldName));
		}

		public bool IsDbNull(string fieldName)
		{
			return _dataReader.IsDBNull(DetectOrdinal(fieldName));
		}

		public int FieldCount => _dataReader.FieldCount;

		/// <summary>
		/// Access by int index goes straight to the data reader and skips the ordinal cache.
		/// </summary>
		public object this[int i] => _dataReader[i];

		public object this[string fieldName] => _dataReader[DetectOrdinal(fieldName)];

		public void Dispose()
		{
			_dataReader?.Dispose();
		}

		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Advances to the next row; every getter reads from the current row.
		/// </summary>
		public bool Read()
		{
			return _dataReader.Read();
		}
	}
}
