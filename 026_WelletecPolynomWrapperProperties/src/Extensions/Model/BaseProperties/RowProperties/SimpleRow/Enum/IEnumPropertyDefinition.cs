/*
 * Declares an enum property definition whose data, items, item finding and item adding are all
 * typed to enum items.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum
{
  public interface IEnumPropertyDefinition : ISimpleRowPropertyDefinition
  {
    /// <summary>Внутренние данные объекта.</summary>
    IEnumPropertyDefinitionData Data { get; }
    /// <summary>
    /// These hide the same-named simple-row members, so an implementation must provide both the
    /// enum-typed and the base versions.
    /// </summary>
    IModelCollection<IEnumPropertyDefinitionItem> Items { get; }
    IEnumPropertyDefinitionItem FindItem(string value);
    IEnumPropertyDefinitionItem AddItem(string item);
    IEnumPropertyDefinitionItem AddItem(Guid id, string item);
  }
}
