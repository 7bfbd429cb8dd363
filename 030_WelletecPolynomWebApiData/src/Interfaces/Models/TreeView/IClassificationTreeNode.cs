using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Tree;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Элемент дерева НСИ
/// </summary>
public interface IClassificationTreeNode : ITreeNode, IClassificationAccessRight, IApplicableTreeNode
{
    /// <summary>
    /// Есть ли вложенные объекты
    /// </summary>
    bool HasObjects { get; set; }
}
