/*
 * Parses a three-part recursion rule and renders the WHERE comparison against its root value for a
 * given field data type.
 */
namespace Welletec.Data;

public class SqlTableRecursionSchema
{
	public SqlTableRecursionSchema()
	{
		BaseFieldName = string.Empty;
		LinkFieldName = string.Empty;
		LinkFieldRootValue = string.Empty;
	}

	public SqlTableRecursionSchema(string data) : this()
	{
		// Null or empty input leaves all three parts empty. Otherwise exactly three
		// colon-separated parts are required, so "a:b" throws.
		if (string.IsNullOrEmpty(data)) return;
		var parts = data.Split(':');
		if (parts.Length != 3) throw new ArgumentOutOfRangeException(nameof(data));
		BaseFieldName = parts[0];
		LinkFieldName = parts[1];
		LinkFieldRootValue = parts[2];
	}

	public string BaseFieldName { get; set; }
	public string LinkFieldName { get; set; }
	public string LinkFieldRootValue { get; set; }

	internal string GetWhereComparator(string dataType)
	{
		// A root value of "NULL", in any letter case, gives "IS NULL" whatever the data type.
		if (LinkFieldRootValue.Equals("NULL", StringComparison.OrdinalIgnoreCase))
			return "IS NULL";
		switch (dataType)
		{
			// Numeric and boolean types embed the value unquoted, so root value 0 gives "=0".
			case "bit":
			case "bool":
			case "byte":
			case "long":
			case "int32":
			case "int16":
			case "double":
			case "decimal":
				return $"={LinkFieldRootValue}";

			// Text types quote the value and double each single quote, so it's becomes ='it''s'.
			case "guid":
			case "char":
			case "string":
			case "asciichar":
			case "asciistring":
				return $"='{LinkFieldRootValue.Replace("'", "''")}'";

			default:

				throw new InvalidOperationException("Тип данных не поддерживается в рекурсии.");
		}
	}
}
