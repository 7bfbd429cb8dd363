/*
 * Holds one field of a structure component: name, type, optional length, default, collation,
 * nullability, a ParentId and the SQL to create and drop it.
 */
namespace Welletec.GARVANEX.Console.Data.DBUpdate;

public class StructureField
{ 
  public int ParentId;
  public string FieldName = string.Empty;
  public string FieldType = string.Empty;
  public int? FieldLength;
  public string FieldDefault = string.Empty;
  public string FieldCollation = string.Empty;
  public bool IsNullable = false;
  public string DropSQL = string.Empty;
  public string FieldSQL = string.Empty;
}
