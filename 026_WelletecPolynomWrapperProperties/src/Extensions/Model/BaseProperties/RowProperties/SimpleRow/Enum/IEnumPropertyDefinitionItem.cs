/*
 * Declares an enum definition item whose data and PropertyDefinition link are narrowed to the enum
 * types.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum
{
  public interface IEnumPropertyDefinitionItem : ISimpleRowPropertyDefinitionItem
  {
    /// <summary>Внутренние данные объекта.</summary>
    IEnumPropertyDefinitionItemData Data { get; }
    IEnumPropertyDefinition PropertyDefinition { get; }
  }
}
