using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Узел дерева онтологии
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ConceptTreeNode))]
public interface IConceptTreeNode : ITreeNode
{
    /// <summary>
    /// Содержит источник свойств для концепта
    /// </summary>
    IConceptPropertySource? ConceptPropertySource { get; set; }

    /// <summary>
    /// Cодержит список дочерних объектов
    /// </summary>
    List<IConceptTreeNode>? Children { get; set; }
}
