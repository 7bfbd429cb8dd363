/*
 * Declares a set property definition whose data, items, item finding and item adding are all typed
 * to set items.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set
{
  public interface ISetPropertyDefinition : ISimpleRowPropertyDefinition
  {
    /// <summary>Внутренние данные объекта.</summary>
    ISetPropertyDefinitionData Data { get; }
    /// <summary>
    /// These hide the same-named simple-row members, so an implementation must provide both the
    /// set-typed and the base versions.
    /// </summary>
    IModelCollection<ISetPropertyDefinitionItem> Items { get; }
    ISetPropertyDefinitionItem FindItem(string value);
    ISetPropertyDefinitionItem AddItem(string item);
    ISetPropertyDefinitionItem AddItem(Guid id, string item);
  }
}
