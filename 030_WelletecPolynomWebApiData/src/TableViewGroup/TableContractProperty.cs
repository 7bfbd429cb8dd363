using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

/// <summary>
/// Класс свойства
/// </summary>
public class TableContractProperty : NamedObject
{
    /// <summary>
    /// Получает или задает значение, является ли указанное свойство контракта выбранным
    /// </summary>
    public bool IsSelected { get; set; }
}
