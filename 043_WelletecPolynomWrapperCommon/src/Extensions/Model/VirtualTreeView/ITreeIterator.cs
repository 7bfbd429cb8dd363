/*
 * Walks a tree by filling caller-supplied lists with an object's children or parents, and decides
 * whether an object is hidden.
 */
using Welletec.Polynom.Engine.Common.Interfaces;

using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

public interface ITreeIterator
{
    void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children);
    void GetParents(IIdentificable innerObject, List<IIdentificable> parents);
    bool NeedToHide(IIdentificable innerObject);
}
