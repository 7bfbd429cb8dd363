/*
 * Holds a database schema XElement and turns each of its "table" children into a table description
 * for the given provider.
 */
using System.Xml.Linq;

namespace Welletec.Data;

public class SqlDatabaseIntermediateSchema
{
	public SqlDatabaseIntermediateSchema()
	{
		_Data = new XElement("schema");
		Tables = new List<SqlTableIntermediateSchema>();
	}

	public SqlDatabaseIntermediateSchema(XElement data, string provider) : this()
	{
		// This replaces the empty "schema" element set by this(), and ToXElement returns this same
		// instance.
		_Data = data ?? throw new ArgumentNullException(nameof(data));
		Tables.AddRange(data.Elements("table").Select(item => new SqlTableIntermediateSchema(item, provider)));
	}

	internal XElement ToXElement()
	{
		return _Data;
	}

	public List<SqlTableIntermediateSchema> Tables { get; }

	private XElement _Data;
}
