using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// Inherit and IsOverridden decide whether these settings come from InheritedFrom or belong to
  /// StructureItem itself. SignAllDerived pushes them down to the linked objects.
  /// </summary>
  public interface IHierarchicalTableSettings : ITableSettingsBase
  {
    /// <summary>
    /// Settings is inherited
    /// </summary>
    bool Inherit { get; set; }

    /// <summary>
    /// Settings are overridden
    /// </summary>
    bool IsOverridden { get; set; }

    /// <summary>
    /// Owner of TableSettingsData
    /// </summary>
    IStructureItemWithTableSettings StructureItem { get; set; }

    /// <summary>
    /// Наследуемые настройки таблицы структурного элемента
    /// </summary>
    IInheritableTableSettings StructureItemTableSettings { get; }

    /// <summary>
    /// Объект, от которого унаследованы настройки
    /// </summary>
    IStructureItemWithTableSettings InheritedFrom { get; }

    /// <summary>
    /// Метод назначает всем связанным объектам настройки данного объекта
    /// </summary>
    void SignAllDerived();
  }
}
