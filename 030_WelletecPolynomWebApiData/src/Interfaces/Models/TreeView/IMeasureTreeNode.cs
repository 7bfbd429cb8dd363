using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Узел единицы измерения
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(MeasureTreeNode))]
public interface IMeasureTreeNode : ITreeNode, IClassificationAccessRight
{
    /// <summary>
    /// Признак, что единицы измерения является базовой
    /// </summary>
    /// <value>
    /// <see langword="true"/> - признак, что единица измерения является базовой;<br/>
    /// <see langword="false"/> - признак, что единица измерения не является базовой.
    /// </value>
    bool? IsBasicMeasureUnit { get; set; }
}
