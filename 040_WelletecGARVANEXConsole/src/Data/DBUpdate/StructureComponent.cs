/*
 * Holds one database structure component: its type, name, signature, table and dependency, the SQL
 * to create and drop it, an Md5 string, a StartVersion number and its list of fields.
 */
namespace Welletec.GARVANEX.Console.Data.DBUpdate;

public class StructureComponent
{
  public int Id;
  public string ComponentType = string.Empty;
  public string ComponentName = string.Empty;
  public string ComponentSignature = string.Empty;
  public string TableName = string.Empty;
  public string DependName = string.Empty;
  public string DropSQL = string.Empty; 
  public string ComponentSQL = string.Empty;  
  public string ComponentMd5 = string.Empty;  
  public double StartVersion = 0; 
  public List<StructureField> Fields = new();
}
