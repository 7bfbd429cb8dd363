using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

/// <summary>
/// Base of tree iterators: no children, no parents, nothing hidden unless a tree says otherwise.
/// </summary>
public abstract class TreeIterator : ITreeIterator
{
    public virtual void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
    {
    }

    public virtual void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
    {
    }

    public virtual bool NeedToHide(IIdentificable innerObject) => false;
}
