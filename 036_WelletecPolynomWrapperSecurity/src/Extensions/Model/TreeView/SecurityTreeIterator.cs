/*
 * Walks the security hierarchy in both directions for the tree view. Downward, the security
 * manager yields the top-level departments and a department yields its sub-departments and then
 * its positions, each group sorted by Name. Upward, a department yields its super-department or
 * the security manager, and a position yields its department. Results are appended to lists
 * supplied by the caller, which are not cleared.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.TreeView;
/// <inheritdoc/>
internal class SecurityTreeIterator : TreeIterator
{
    private readonly ISecurityModelRegistry _registry;

    /// <inheritdoc />
    public SecurityTreeIterator(ISecurityModelRegistry registry)
    {
        _registry = registry;
    }

    /// <inheritdoc />
    public override void GetChildren(TreeElement treeElement, IIdentificable innerObject,
        List<IIdentificable> children)
    {
        // The security manager is the root; its children are computed here and nothing else is
        // added.
        if (object.Equals(innerObject, _registry.SecurityManager))
        {
            // Only departments without a SuperDepartment are top level; nested ones appear under
            // their parent instead.
            children.AddRange(_registry.AllDepartments.Where(department => department.SuperDepartment == null).OrderBy(item => item.Name));
            return;
        }

        // Positions and any other objects have no children, so the list is left untouched.
        if (innerObject is not IDepartment department)
            return;

        // Sub-departments come before positions regardless of names: sub-departments Z and A with
        // position B give A, Z, B.
        children.AddRange(department.SubDepartments.OrderBy(item => item.Name));
        children.AddRange(department.Positions.OrderBy(item => item.Name));
    }

    /// <inheritdoc />
    public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
    {
        // A department always gets exactly one parent: its super-department, or the security
        // manager when it has none.
        if (innerObject is IDepartment department)
        {
            var superDepartment = department.SuperDepartment;
            if (superDepartment != null)
            {
                parents.Add(superDepartment);
            }
            else
            {
                var security = _registry.SecurityManager;
                parents.Add(security);
            }
        }

        // A position's parent is its Department; other object types add no parents.
        if (innerObject is IPosition position)
        {
            parents.Add(position.Department);
        }
    }
}
