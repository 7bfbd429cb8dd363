using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Дерево связей
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkTree))]
public interface ILinkTree
{
    /// <summary>
    /// Cодержит список элементов дерева связей
    /// </summary>
    List<ILinkTreeNode> Children { get; }

    /// <summary>
    /// Общее количество записей
    /// </summary>
    int TotalElementsCount { get; set; }
}
