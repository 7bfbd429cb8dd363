using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Представляет область видимости связей
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkScopeTreeNode))]
public interface ILinkScopeTreeNode : ITreeNode
{
    /// <summary>
    /// Cодержит имя направления связи
    /// </summary>
    string RefersAs { get; set; }

    /// <summary>
    /// Содержит имя со стороны объекта
    /// </summary>
    string? ThisEndName { get; set; }

    /// <summary>
    /// Содержит имя со стороны связанного объекта
    /// </summary>
    string? OtherEndName { get; set; }

    /// <summary>
    /// Содержит направление связи
    /// </summary>
    LinkDefinitionDirection Direction { get; set; }
}
