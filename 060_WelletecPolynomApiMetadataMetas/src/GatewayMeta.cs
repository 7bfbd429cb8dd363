/*
 * Describes a gateway item of a process; the empty constructor just hands the object type to the
 * base item meta.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: GatewayMeta
  /// <summary>
  /// Шлюз
  /// </summary>
  public class GatewayMeta : BusinessProcessItemMeta
  {
    #region Конструктор
    public GatewayMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
    }
    #endregion //Конструктор
  }
  #endregion //Класс: GatewayMeta
}
