/*
 * Describes the process finish event itself; the constructor only forwards the object type to the
 * base item meta and registers nothing.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FinishEventMeta
  /// <summary>
  /// Событие завершения процесса
  /// </summary>
  public class FinishEventMeta : BusinessProcessItemMeta
  {
    #region Конструктор
    public FinishEventMeta(ObjectType objectType) 
      : 
      base(objectType)
    {
    }
    #endregion //Конструктор
  }
  #endregion //Класс: FinishEventMeta
}
