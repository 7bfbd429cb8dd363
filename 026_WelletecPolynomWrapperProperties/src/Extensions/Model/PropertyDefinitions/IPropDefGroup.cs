using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
  /// <summary>
  /// A group sits in one catalog and may have a parent group, so groups form a tree. A created
  /// subgroup also has to be stored before use.
  /// </summary>
  public interface IPropDefGroup : Definitions.IDefinitionGroup, IPropDefGroupOwner, IBaseGroup
  {
    /// <summary>
    /// Каталог, к которому относится группа
    /// </summary>
    IPropDefCatalog Catalog { get; set; }

    /// <summary>
    /// Родительская группа
    /// </summary>
    IPropDefGroup ParentGroup { get; set; }

    /// <summary>
    /// Определения свойств группы
    /// </summary>
    Common.Extensions.Model.IModelCollection<IPropertyDefinition> PropertyDefinitions { get; }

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
    /// <remarks>Для дальнейшего использования созданной группы определений свойств вызовите <see cref="Common.Extensions.Model.IStoreable.Store()"/>.</remarks>
    IPropDefGroup CreatePropertyDefinitionCatalogNode(Guid id, string name);

    /// <summary>
    /// Метод создает группу определений свойств.
    /// </summary>
    /// <param name="name">Имя.</param>
    /// <returns>
    /// Созданную группу определений свойств.
    /// </returns>
    IPropDefGroup CreatePropertyDefinitionCatalogNode(string name);
  }
}
