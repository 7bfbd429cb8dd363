/*
 * Describes one table from a "table" element: its name, an optional provider-specific SQL name,
 * its fields built for the same provider, and an optional recursion rule.
 */
using System.Xml.Linq;

namespace Welletec.Data;

public class SqlTableIntermediateSchema
{
	public SqlTableIntermediateSchema()
	{
		Name = string.Empty;
		SqlName = string.Empty;
		Fields = new List<SqlTableFieldIntermediateSchema>();
		Recursion = null;
	}

	public SqlTableIntermediateSchema(XElement data, string provider) : this()
	{
		if (data == null) throw new ArgumentNullException(nameof(data));
		var attr = data.Attribute("name");
		if (attr != null) Name = SqlName = attr.Value;
		// The override attribute is the provider name plus "Name", for example "mssqlName" for
		// provider "mssql". Without it, SqlName equals Name, or stays empty when there is no name
		// attribute.
		attr = data.Attribute(provider + "Name");
		if (attr != null) SqlName = attr.Value;
		Fields.AddRange(data.Elements("field").Select(item => new SqlTableFieldIntermediateSchema(item, provider)));
		attr = data.Attribute("recursion");
		if (attr != null) Recursion = new SqlTableRecursionSchema(attr.Value);
	}

	public string Name { get; set; }
	public string SqlName { get; set; }
	public List<SqlTableFieldIntermediateSchema> Fields { get; }
	public SqlTableRecursionSchema Recursion { get; set; }
}
