/*
 * Supplies parent and child lookups for a definitions tree. GetChildren returns a catalog's root
 * groups, or a group's child groups followed by its definitions when the tree's Definitions flag
 * is set; each batch puts Transient items first, then sorts by name. GetParents climbs one level:
 * a group yields its parent group or, at the top, its catalog, and a cataloged definition yields
 * its owner group. The tree given to the constructor is kept only to read that flag.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;
using Welletec.Polynom.Engine.Common.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView
{
  /// <summary>
  /// Итератор для библиотеки определений.
  /// </summary>
  internal class DefinitionTreeIterator : TreeIterator
  {
    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="tree">Дерево.</param>
    public DefinitionTreeIterator(DefinitionsTree tree)
    {
      _tree = tree;
    }

    /// <summary>
    /// Выполняет итерацию по дочерним элементам объекта.
    /// </summary>
    /// <param name="treeElement">Текущий обрабатываемый элемент.</param>
    /// <param name="innerObject">Объект древовидной структуры.</param>
    /// <param name="children">Коллекция, содержащая дочерние элементы объекта.</param>
    public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
    {
      IDefinitionCatalog definitionCatalog = innerObject as IDefinitionCatalog;
      if (definitionCatalog != null)
      {
        // The key is false for Transient nodes and false sorts before true, so Transient nodes
        // lead and ThenBy orders each block by name; for example, persisted A and transient B come
        // out as B, A.
        children.AddRange(definitionCatalog.RootNodes
          .OrderBy(item => !(item.StorageType == Polynom.Engine.Core.Entity.CoreObjectStorageType.Transient))
          .ThenBy(item => item.Name));
        // Returning here keeps an object that is a catalog from also being handled as a group
        // below.
        return;
      }
      IDefinitionGroup definitionGroup = innerObject as IDefinitionGroup;
      if ((definitionGroup != null))
      {
        children.AddRange(definitionGroup.ChildNodes
          .OrderBy(item => !(item.StorageType == Polynom.Engine.Core.Entity.CoreObjectStorageType.Transient))
          .ThenBy(item => item.Name));
        // Definitions are appended after all child groups, in their own Transient-first,
        // name-ordered block.
        if (_tree.Definitions)
          children.AddRange(definitionGroup.Definitions.OrderBy(item => !(item.StorageType == Polynom.Engine.Core.Entity.CoreObjectStorageType.Transient)).ThenBy(item => item.Name));
      }
    }

    /// <summary>
    /// Выполняет итерацию по родителям объекта.
    /// </summary>
    /// <param name="innerObject">Объект дерева.</param>
    /// <param name="parents">Коллекция, содержащая родителей объекта.</param>
    public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
    {
      IDefinitionGroup definitionGroup = innerObject as IDefinitionGroup;
      if (definitionGroup != null)
      {
        GetParentsForDefinitionCatalogNode(definitionGroup, parents);
      }

      // Neither check returns, so an object implementing both interfaces gets parents from both
      // paths.
      ICatalogedDefinition catalogedDefinition = innerObject as ICatalogedDefinition;
      if (catalogedDefinition != null)
      {
        GetParentsForDefinitions(catalogedDefinition, parents);
      }
    }

    /// <summary>
    /// Получает родителей для определения.
    /// </summary>
    /// <param name="definitionGroup">Определение.</param>
    /// <param name="result">Результат.</param>
    private void GetParentsForDefinitionCatalogNode(IDefinitionGroup definitionGroup, List<IIdentificable> result)
    {
      // A null BaseParentGroup marks a top-level group, whose parent is the catalog instead.
      IBaseGroup parentDefinitionGroup = ((IBaseGroup)definitionGroup).BaseParentGroup;
      if (parentDefinitionGroup != null)
      {
        result.Add(parentDefinitionGroup);
        return;
      }

      result.Add(definitionGroup.DefinitionCatalog);
    }

    /// <summary>
    /// Получает родителей для каталогизированного определения.
    /// </summary>
    /// <param name="catalogedDefinition">Каталогизированное определение.</param>
    /// <param name="result">Результат.</param>
    private void GetParentsForDefinitions(ICatalogedDefinition catalogedDefinition, List<IIdentificable> result)
    {
      result.Add(catalogedDefinition.OwnerGroup);
    }

    #region Поля и свойства
    /// <summary>
    /// Read only for its Definitions flag in GetChildren.
    /// </summary>
    private readonly DefinitionsTree _tree;
    #endregion
  }
}
