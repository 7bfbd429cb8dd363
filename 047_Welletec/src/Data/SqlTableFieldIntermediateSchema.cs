/*
 * Describes one table field read from a "field" element. Its generic attributes give the name,
 * length, nullability and data type. An optional child element named after the provider then
 * overrides the SQL name, SQL type, length, identity sequence and GUID format.
 */
using System.Xml.Linq;

namespace Welletec.Data;

public class SqlTableFieldIntermediateSchema
{
	public SqlTableFieldIntermediateSchema()
	{
		Name = string.Empty;
		SqlName = string.Empty;
		DataType = string.Empty;
		SqlDataType = string.Empty;
		IsNullable = false;
		Length = 0;
		IsIdentity = false;
		Name = string.Empty;
		IdentitySequence = string.Empty;
		GuidFormat = "N";
	}

	public SqlTableFieldIntermediateSchema(XElement data, string provider)
	{
		if (data == null) throw new ArgumentNullException(nameof(data));
		Name = data.Attribute("name")?.Value ?? string.Empty;
		SqlName = Name;
		// int.Parse and bool.Parse throw on malformed attribute text, while absent attributes fall
		// back to 0 and false.
		Length = int.Parse(data.Attribute("length")?.Value ?? "0");
		IsNullable = bool.Parse(data.Attribute("isNullable")?.Value ?? "false");
		DataType = data.Attribute("dataType")?.Value ?? string.Empty;
		// Identity is kept only for "int32" fields, so isIdentity="true" on a "string" field gives
		// false.
		IsIdentity = bool.Parse(data.Attribute("isIdentity")?.Value ?? "false") && DataType == "int32";
		IdentitySequence = string.Empty;
		SqlDataType = string.Empty;
		GuidFormat = "N";
		// Without a provider, or without a matching child element, SqlName stays equal to Name,
		// SqlDataType stays empty and GuidFormat stays "N".
		if (string.IsNullOrEmpty(provider)) return;
		// With provider "pgsql", a child <pgsql name="user_id" dataType="integer"/> sets SqlName
		// to "user_id" and SqlDataType to "integer", and Length keeps its generic value.
		var element = data.Element(provider);
		if (element == null) return;
		var attr = element.Attribute("name");
		if (attr != null) SqlName = attr.Value;
		attr = element.Attribute("dataType");
		if (attr != null) SqlDataType = attr.Value;
		attr = element.Attribute("length");
		if (attr != null) Length = int.Parse(attr.Value);
		attr = element.Attribute("sequence");
		if (attr != null) IdentitySequence = attr.Value;
		attr = element.Attribute("guidFormat");
		// An empty guidFormat attribute falls back to "N" instead of keeping an empty format.
		if (attr != null && !string.IsNullOrEmpty(attr.Value))
			GuidFormat = attr.Value;
		else
			GuidFormat = "N";
	}

	public string Name { get; set; }
	public string SqlName { get; set; }
	public string DataType { get; set; }
	public string SqlDataType { get; set; }
	public bool IsNullable { get; set; }
	public int Length { get; set; }
	public bool IsIdentity { get; set; }
	public string IdentitySequence { get; set; }
	public string GuidFormat { get; set; }
}
