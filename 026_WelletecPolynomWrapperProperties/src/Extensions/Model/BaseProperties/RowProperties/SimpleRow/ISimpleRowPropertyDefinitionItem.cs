/*
 * Declares a row definition item that carries a settable string Value and links back to a
 * simple-row definition.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow
{
  public interface ISimpleRowPropertyDefinitionItem : IRowPropertyDefinitionItem
  {
    /// <summary>Внутренние данные объекта.</summary>
    ISimpleRowPropertyDefinitionItemData Data { get; }
    ISimpleRowPropertyDefinition PropertyDefinition { get; }
    string Value { get; set; }
  }
}
