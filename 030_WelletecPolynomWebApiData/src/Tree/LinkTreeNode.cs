using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве связывания
/// </summary>
public class LinkTreeNode : TreeNode, IApplicableObject
{
    /// <summary>
    /// Признак применимости
    /// </summary>
    public Applicability Applicability { get; set; } = Applicability.Allowed;

    /// <summary>
    /// Коллекция с путём к корневому узлу
    /// </summary>
    public List<NamedObject> Path { get; set; } = [];

    /// <summary>
    /// Получает или задает истинное значение за счет суммирования всех дочерних элементов узла
    /// </summary>
    public int TotalElementsCount { get; set; }

    /// <summary>
    /// Возвращает мультипликативность связи, в которой состоит экземпляр
    /// </summary>
    public LinkEndMultiplicity Multiplicity { get; set; }

    /// <summary>
    /// Возвращает ссылку, создающую связь
    /// </summary>
    public IdentifiableObject? LinkInstance { get; set; }

    /// <summary>
    /// Возвращает ссылку, создающую связь
    /// </summary>
    public Classification.Link? Link { get; set; }
}
