/*
 * Describes the process finish-event definition, which adds no members of its own beyond the base
 * business-process item definition meta.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
  #region Класс: FinishEventDefinitionMeta
  /// <summary>
  /// Определение события завершения процесса
  /// </summary>
  public class FinishEventDefinitionMeta : BusinessProcessItemDefinitionMeta
  {
    #region Конструктор
    public FinishEventDefinitionMeta(
      ObjectType objectType, 
      IntfBusinessProcessItemDefinitionWithInputCommandMeta intfBusinessProcessItemDefinitionWithInputCommandMeta) 
      : 
      base(objectType)
    {
      // This is the only extension over the base: the input-command interface meta is registered
      // under its own type.
      RegisterInterface<IntfBusinessProcessItemDefinitionWithInputCommandMeta>(intfBusinessProcessItemDefinitionWithInputCommandMeta);
    }
    #endregion //Конструктор
  }
  #endregion //Класс: FinishEventDefinitionMeta
}
