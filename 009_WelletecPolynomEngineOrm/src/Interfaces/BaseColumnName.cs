/*
 * Supplies four column names as public static string fields, each value written in upper case.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
    /// <summary>
    /// Базовые имена колонок
    /// </summary>
    public static class BaseColumnName
    {
        public static string Id = "ID";
        public static string Oid = "OID";
        public static string Cid = "CID";
        public static string IsPermanent = "IS_PERMANENT";
    }
}
