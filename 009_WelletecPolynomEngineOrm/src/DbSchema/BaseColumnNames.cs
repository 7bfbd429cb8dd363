/*
 * Holds the column names ID, OID, CID and ISPERMANENT as shared string constants.
 */
namespace Welletec.Polynom.Engine.Orm.DbSchema;

public static class BaseColumnNames
{
    public const string Id = "ID";
    public const string Oid = "OID";
    public const string Cid = "CID";
    public const string IsPermanent = "ISPERMANENT";
}
