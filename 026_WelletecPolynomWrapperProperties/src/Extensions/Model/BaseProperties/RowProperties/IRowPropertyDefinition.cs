/*
 * Declares a property definition that holds a collection of items, which can be reordered by
 * index.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties
{
  public interface IRowPropertyDefinition : IPropertyDefinition
  {
    /// <summary>Внутренние данные объекта.</summary>
    IRowPropertyDefinitionData Data { get; }
    IModelCollection<IRowPropertyDefinitionItem> Items { get; }
    /// <summary>
    /// Each item also has a settable Position of its own, declared separately from its index in
    /// Items.
    /// </summary>
    void ItemsMove(int startIndex, int targetIndex);
  }
}
