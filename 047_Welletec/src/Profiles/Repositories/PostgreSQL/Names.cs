/*
 * Keeps the table and column names of the PostgreSQL profile storage as constants, in four groups
 * for profiles, nodes, parameters and values. It also gives short aliases for those names and a
 * helper that turns a column name into the matching query parameter name.
 */
using System;

namespace Welletec.Profiles.Repositories.PostgreSQL
{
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
        /// <summary>
        /// A parameter's parent is a node, so the parent-id column of the parameters table is named
        /// NodeId rather than ParentId.
        /// </summary>
        public const string PARAMS_PARENTID_NAME = "NodeId";
        public const string PARAMS_VALUETYPE_NAME = "ValueType";
        public const string PARAMS_NAME_NAME = "Name";

        public const string VALUES_TABLE_NAME = "Values";
        public const string VALUES_ID_NAME = "Id";
        public const string VALUES_VALUE_NAME = "Value";

        // Short names the repository queries use.
        public const string Profiles = PROFILES_TABLE_NAME;
        public const string Nodes = NODES_TABLE_NAME;
        public const string Parameters = PARAMS_TABLE_NAME;
        /// <summary>
        /// Takes its value from the profiles table, but every table here names its key column "Id",
        /// so the alias fits queries on any of them.
        /// </summary>
        public const string Id = PROFILES_ID_NAME;
        public const string Name = PROFILES_NAME_NAME;
        public const string ParentId = NODES_PARENTID_NAME;
        public const string ProfileId = NODES_PROFILEID_NAME;
        public const string NodeId = PARAMS_PARENTID_NAME;
        public const string ValueType = PARAMS_VALUETYPE_NAME;
        public const string Value = VALUES_VALUE_NAME;

        public static string FormatParameterName(string columnName)
        {
            // Prefixes the column name with @ to form the SQL parameter name, e.g. "ParentId"
            // becomes "@ParentId".
            return String.Concat("@", columnName);
        }
    }
}
