/*
 * Declares a set definition item that adds IDeleteableWithPreparing on top of the IDeleteable it
 * inherits through IRowPropertyDefinitionItem.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set
{
  public interface ISetPropertyDefinitionItem : ISimpleRowPropertyDefinitionItem, IDeleteableWithPreparing
  {
    /// <summary>Внутренние данные объекта.</summary>
    ISetPropertyDefinitionItemData Data { get; }
    ISetPropertyDefinition PropertyDefinition { get; }
  }
}
