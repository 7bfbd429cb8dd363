using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
  /// <summary>
  /// These are settings of one user for one structure item, and they can be deleted on their own.
  /// </summary>
  public interface IUserTableSettings : ITableSettings, Common.Extensions.Model.IDeleteable
  {
    /// <summary>
    /// Cluster Data
    /// </summary>
    IUserTableSettingsData Data { get; }

    /// <summary>
    /// ссылка на владельца таблицы
    /// </summary>
    IStructureItemWithTableSettings StructureItem { get; set; }

    /// <summary>
    /// Пользователь таблицы
    /// </summary>
    IUser User { get; set; }
  }
}
