namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// While NeedApply is true, the variables have changed but the links have not yet been rebuilt
  /// from them.
  /// </summary>
  public interface ICustomTableSettings : ITableSettingsBase
  {
    /// <summary>
    /// Флаг, показывающий, что переменные были изменены
    /// и ссылки пока еще не переопределены на их основе
    /// </summary>
    bool NeedApply { get; }

    /// <summary>
    /// Объект, для которого была создана таблица
    /// </summary>
    IStructureItemWithTableSettings StructureItem { get; set; }

    /// <summary>
    /// Устанавливает всем связанным объектам настройки указанного объекта
    /// </summary>
    void SignAllDerived();
  }
}
