using Welletec.Polynom.Web.Api.Data.Classification;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Связанный объект
/// </summary>
public class LinkedElementList
{
    /// <summary>
    /// Получает или задает признак того, что вывод связанных объектов прерван превышением количества
    /// </summary>
    public bool IsContinued { get; set; }

    /// <summary>
    /// Связанные объекты
    /// </summary>
    public List<LinkedElement> LinkedElements { get; set; } = [];
}
