/*
 * Holds the Profiles, Nodes, Parameters and Values table and column names as constants, so SQL
 * text and bind parameter names come from one set of strings.
 */
namespace Welletec.Profiles.Repositories.Oracle
{
    internal static class Names
    {
        #region Profiles table

        public const string PROFILES_TABLE_NAME = "Profiles";
        public const string PROFILES_ID_NAME = "Id";
        public const string PROFILES_NAME_NAME = "Name";

        #endregion

        #region Nodes table

        public const string NODES_TABLE_NAME = "Nodes";
        public const string NODES_ID_NAME = "Id";
        public const string NODES_PARENTID_NAME = "ParentId";
        public const string NODES_PROFILEID_NAME = "ProfileId";
        public const string NODES_NAME_NAME = "Name";

        #endregion

        #region Parameters table

        public const string PARAMS_TABLE_NAME = "Parameters";
        public const string PARAMS_ID_NAME = "Id";
        /// <summary>
        /// A parameter's parent link is stored in the NodeId column, so this constant's name and
        /// its column name differ.
        /// </summary>
        public const string PARAMS_PARENTID_NAME = "NodeId";
        public const string PARAMS_VALUETYPE_NAME = "ValueType";
        public const string PARAMS_NAME_NAME = "Name";

        #endregion

        #region Values table

        public const string VALUES_TABLE_NAME = "Values";
        public const string VALUES_ID_NAME = "Id";
        public const string VALUES_VALUE_NAME = "Value";

        #endregion

        /// <summary>
        /// Get parameter name of a column with ':' before.
        /// </summary>
        /// <param name="columnName">Name of column.</param>
        public static string FormatParameterName(string columnName)
        {
            // A leading colon gives Oracle's named bind form, e.g. "ProfileId" becomes
            // ":ProfileId"; a null column name yields ":" because concatenation treats null as
            // empty.
            return ":" + columnName;
        }
    }
}
