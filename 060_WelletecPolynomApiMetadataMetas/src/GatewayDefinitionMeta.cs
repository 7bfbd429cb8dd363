/*
 * Describes a gateway definition; unlike the finish-event definition, it registers no
 * input-command interface and only forwards the object type to its base.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: GatewayDefinitionMeta
  /// <summary>
  /// Определение шлюза
  /// </summary>
  public class GatewayDefinitionMeta : BusinessProcessItemDefinitionMeta
  {
    #region Конструктор
    public GatewayDefinitionMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
    }
    #endregion //Конструктор
  }
  #endregion //Класс: GatewayDefinitionMeta
}
