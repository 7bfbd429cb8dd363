using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// Settings inherited from INHERITED table
  /// </summary>
  public interface IInheritableTableSettings : ITableSettings, IDeleteable, IDeleteableWithPreparing
  {
    /// <summary>
    /// Объект из которого наследуют настройки колонок
    /// </summary>
    IInheritableTableSettingsData Data { get; }

    /// <summary>
    /// Settings is inherited
    /// </summary>
    bool Inherit { get; set; }

    /// <summary>
    /// Object of settings
    /// </summary>
    IStructureItemWithTableSettings StructureItem { get; set; }
  }
}
