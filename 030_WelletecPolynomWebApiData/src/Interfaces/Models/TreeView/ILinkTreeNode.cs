using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Узел дерева связей
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkTreeNode))]
public interface ILinkTreeNode : ITreeNode, IClassificationAccessRight, IApplicableTreeNode
{
    /// <summary>
    /// Содержит кратность связи
    /// </summary>
    LinkEndMultiplicity Multiplicity { get; set; }

    /// <summary>
    /// Содержит объект связи
    /// </summary>
    IIdentifiableObject LinkInstance { get; set; }

    /// <summary>
    /// Содержит тип связи
    /// </summary>
    ILink Link { get; set; }

    /// <summary>
    /// Путь для связи
    /// </summary>
    List<INamedObject>? Path { get; set; }

    /// <summary>
    /// Общее количество записей
    /// </summary>
    int TotalElementsCount { get; set; }
}
