/*
 * Defines the JSON-serializable contract for a tree-view node: naming, access control and
 * classification rights, plus a leaf flag, a count, its parent and the object it wraps.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// TreeNode is the registered derived type; any other implementation is serialized with the base
/// contract instead of throwing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.TreeView.TreeNode))]
public interface ITreeNode : INamedObject, IAccessControlObject, IClassificationAccessRight
{
    bool Leaf { get; set; }

    int Count { get; set; }

    IAccessControlObject Parent { get; set; }

    IAccessControlObject NodeObject { get; set; }

    bool FilterConditionApply { get; set; }
}
