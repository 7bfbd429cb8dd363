using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
  /// <summary>
  /// Both overloads create a group that is usable only after Store() is called. The overload with
  /// an id also throws when the id is not unique.
  /// </summary>
  public interface IPropDefCatalog : Definitions.IDefinitionCatalog, IPropDefGroupOwner
  {
    /// <summary>
    /// Метод создает группу определений свойств.
    /// </summary>
    /// <param name="name">Имя.</param>
    /// <returns>
    /// Созданную группу определений свойств.
    /// </returns>
    /// <exception cref="PolynomObjectDeletedException">Вызываемый метод затрагивает удаленный объект.</exception>
    /// <exception cref="PolynomProtectionException">Действие невозможно из-за установленной защиты запрашиваемых данных.</exception>
    /// <exception cref="PolynomArgumentException"><paramref name="name"/> - недопустимое имя.</exception>
    /// <remarks>Для дальнейшего использования созданной группы определений свойств вызовите <see cref="Common.Extensions.Model.IStoreable.Store()"/>.</remarks>
    IPropDefGroup CreatePropertyDefinitionCatalogNode(string name);

    /// <summary>
    /// Метод создает группу определений свойств.
    /// </summary>
    /// <param name="id">Идентификатор.</param>
    /// <param name="name">Имя.</param>
    /// <returns>
    /// Созданную группу определений свойств.
    /// </returns>
    /// <exception cref="PolynomObjectDeletedException">Вызываемый метод затрагивает удаленный объект.</exception>
    /// <exception cref="PolynomProtectionException">Действие невозможно из-за установленной защиты запрашиваемых данных.</exception>
    /// <exception cref="PolynomArgumentException"><paramref name="name"/> - недопустимое имя.</exception>
    /// <exception cref="PolynomArgumentException">Нарушается уникальность идентификатора.</exception>
    /// <remarks>Для дальнейшего использования созданной группы определений свойств вызовите <see cref="Common.Extensions.Model.IStoreable.Store()"/>.</remarks>
    IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, string name);
  }
}
