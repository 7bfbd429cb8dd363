/*
 * Declares one item of a row property definition, with a settable Position and a read-only link
 * back to the definition that owns it.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties
{
  public interface IRowPropertyDefinitionItem: IModelObject, IDeleteable, IObjectWithCalculatableRight, IAbleToHaveId
  {
    /// <summary>Внутренние данные объекта.</summary>
    IRowPropertyDefinitionItemData Data { get; }
    int Position { get; set; }
    IRowPropertyDefinition PropertyDefinition { get; }
  }
}
