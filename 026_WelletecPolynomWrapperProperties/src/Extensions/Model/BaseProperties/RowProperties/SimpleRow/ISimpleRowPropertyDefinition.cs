/*
 * Declares a row property definition whose items carry strings. Items can be found by string and
 * added from a string alone or from a Guid plus a string.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow
{
  public interface ISimpleRowPropertyDefinition : IRowPropertyDefinition
  {
    /// <summary>Внутренние данные объекта.</summary>
    ISimpleRowPropertyDefinitionData Data { get; }
    /// <summary>
    /// Hides IRowPropertyDefinition's Items, so an implementation must provide both versions.
    /// </summary>
    IModelCollection<ISimpleRowPropertyDefinitionItem> Items { get; }
    ISimpleRowPropertyDefinitionItem FindItem(string value);
    ISimpleRowPropertyDefinitionItem AddItem(string item);
    ISimpleRowPropertyDefinitionItem AddItem(Guid id, string item);
  }
}
