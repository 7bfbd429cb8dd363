using System.Collections.Generic;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
  /// <summary>
  /// Internal helpers that compute and track three derived flags, IsDefaultIfEmpty, IsMandatory and
  /// IsUnique. Each Derive method returns the computed value of the matching Inner property. Each
  /// Subscribe method returns the publishers whose changes should cause that value to be derived
  /// again. IsDefaultIfEmpty depends on four sources: the default value's unit, the measurement
  /// scheme's range, the default value's measurement scheme and its expression scheme, so
  /// SubscribeIsDefaultIfEmpty returns a list. IsMandatory and IsUnique each return one publisher.
  /// When a new input is added to any of these derivations, its publisher must also be returned
  /// here, or a change to it will leave the derived value out of date.
  /// </summary>
  public interface IContractPropertySourceInternal : IModelObject
  {
    /// <summary>
    /// Установить Хелпер для вычисления значения ContractPropertySource.InnerIsDefaultIfEmpty
    /// </summary>
    /// <returns>Вычисленное значение свойства</returns>
    bool DeriveIsDefaultIfEmpty();

    /// <summary>
    /// Установить Хелпер для вычисления значения ContractPropertySource.InnerIsMandatory
    /// </summary>
    /// <returns>Вычисленное значение свойства</returns>
    bool DeriveIsMandatory();

    /// <summary>
    /// Установить Хелпер для вычисления значения ContractPropertySource.InnerIsUnique
    /// </summary>
    /// <returns>Вычисленное значение свойства</returns>
    bool DeriveIsUnique();

    /// <summary>
    /// Подписать Контрактный источник свойств на изменения в свойстве - значении по умолчанию
    /// </summary>
    /// <returns>Список подписок на:
    /// 1) изменение единицы измерения значения свойства по-умолчанию
    /// 2) смену гаммы схемы измерения
    /// 3) смену схемы измерения значения по-умолчанию
    /// 4) смену схемы выражения значения по-умолчанию</returns>
    System.Collections.Generic.IList<Welletec.Polynom.Common.Subscriptions.IPublisher> SubscribeIsDefaultIfEmpty();

    /// <summary>
    /// Подписать Контрактный источник свойств на IsMandatory в свойстве
    /// </summary>
    /// <returns>Подписка на IsMandatory свойства</returns>
    Welletec.Polynom.Common.Subscriptions.IPublisher SubscribeIsMandatory();

    /// <summary>
    /// Подписать Контрактный источник свойств на IsUnique в свойстве
    /// </summary>
    /// <returns>Подписка на IsUnique свойства</returns>
    Welletec.Polynom.Common.Subscriptions.IPublisher SubscribeIsUnique();
  }
}
