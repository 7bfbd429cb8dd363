using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
  /// <summary>
  /// Внутренний интерфейс контракта
  /// </summary>
  public interface IContractInner : IContract
  {
    /// <summary>
    /// Создать привязки свойств в контракте
    /// </summary>
    /// <param name="propertySources">Новые источники свойств, для которых создаем привязки</param>
    void CreateContractPropertySources(IEnumerable<IPropertySource> propertySources);

    /// <summary>
    /// Метод удаления привязок свойств в контракте
    /// </summary>
    /// <param name="propertySources">Источники свойств, у которых удаляем привязки</param>
    void DeleteContractPropertySources(IEnumerable<IPropertySource> propertySources);

    /// <summary>
    /// Обработчик произошедшего удаления доступа. Удаляет все привязки с собой.
    /// </summary>
    void OnPropertySourceDeleting();
  }
}
