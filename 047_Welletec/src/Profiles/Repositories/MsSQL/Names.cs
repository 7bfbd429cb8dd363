/*
 * Holds the table and column names the SQL repository uses, so query text and parameter names are
 * built from one set of constants instead of repeated literals.
 */
namespace Welletec.Profiles.Repositories.MsSQL;

internal static class Names
{
	public const string PROFILES_TABLE_NAME = "Profiles";
	public const string PROFILES_ID_NAME = "Id";
	public const string PROFILES_NAME_NAME = "Name";

	public const string NODES_TABLE_NAME = "Nodes";
	public const string NODES_ID_NAME = "Id";
	public const string NODES_PARENTID_NAME = "ParentId";
	public const string NODES_PROFILEID_NAME = "ProfileId";
	public const string NODES_NAME_NAME = "Name";

	public const string PARAMS_TABLE_NAME = "Parameters";
	public const string PARAMS_ID_NAME = "Id";
	public const string PARAMS_PARENTID_NAME = "NodeId";
	public const string PARAMS_VALUETYPE_NAME = "ValueType";
	public const string PARAMS_NAME_NAME = "Name";

	public const string VALUES_TABLE_NAME = "Values";
	public const string VALUES_ID_NAME = "Id";
	public const string VALUES_VALUE_NAME = "Value";

	public static string FormatParameterName(string columnName)
	{
		return "@" + columnName;
	}
}
