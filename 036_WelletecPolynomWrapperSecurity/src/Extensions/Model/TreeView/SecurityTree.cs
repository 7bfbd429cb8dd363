/*
 * Builds the security tree view, with the security manager as root, then departments, their
 * sub-departments and positions. SecurityTree hands child lookups to a lazily created
 * SecurityTreeIterator and name filtering to SecurityTreeFilter, both built on the same registry.
 * For departments and positions it shows Name as the display text and subscribes to that member so
 * the text follows changes; other objects fall back to the base behaviour. SubscribeChildren
 * registers the collections and items whose changes should refresh a node's children.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.TreeView;
/// <inheritdoc/>
[LocationProducer(Id = "2AF3B0B5-403F-4C58-8C3D-632A184B247A")]
public class SecurityTree : CommonTree
{
    /// <summary>
    /// Source of the security manager and department collections used by the iterator, the filter
    /// and the child subscriptions.
    /// </summary>
    private readonly ISecurityModelRegistry _registry;

    /// <summary>
    /// Created on first access of Iterator and reused afterwards.
    /// </summary>
    private SecurityTreeIterator? _iterator;

    /// <inheritdoc cref="ISecurityTree.GetLocationProducer(object)"/>
    public static ILocationProducer? GetLocationProducer(object registry) => registry is not ISecurityModelRegistry modelRegistry ? null : new SecurityTree(modelRegistry, null);

    /// <summary>
    /// The base tree receives the registry's security manager and ObjectIdGenerator together with
    /// this tree's name.
    /// </summary>
    public SecurityTree(ISecurityModelRegistry registry, ISubscriptionsManager? subscriptionsManager) :
        base(registry, subscriptionsManager,
            registry.SecurityManager, registry.CommonModelRegistry.ObjectIdGenerator,
            nameof(SecurityTree))
    {
        _registry = registry;

        // Built after _registry is assigned, because the filter is given both the registry and
        // this tree.
        CoreFilter = new SecurityTreeFilter(_registry, this);
    }

    /// <inheritdoc/>
    public override ITreeIterator Iterator => _iterator ??= new SecurityTreeIterator(_registry);
    /// <inheritdoc />
    public override string GetDisplayValue(object @object)
    {
        // Departments and positions show their Name; anything else, including the security manager
        // root, uses the base display value.
        return
            @object is IDepartment department ? department.Name :
            @object is IPosition position ? position.Name :
            base.GetDisplayValue(@object);
    }


    /// <inheritdoc />
    public override CoreVirtualTreeFilter CoreFilter { get; }

    /// <inheritdoc />
    public override void SubscribeDisplayValue(TreeElement element)
    {
        var @object = element.InnerObject;

        // Both checks run independently and the base subscription always follows, so a department
        // or position gets a Name subscription in addition to whatever the base adds.
        if (@object is IDepartment department)
        {
            element.SubscribeDisplayValue(new MemberProxy(department, nameof(IDepartment.Name)));
        }

        if (@object is IPosition position)
        {
            element.SubscribeDisplayValue(new MemberProxy(position, nameof(IPosition.Name)));
        }

        base.SubscribeDisplayValue(element);
    }

    /// <inheritdoc />
    protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
    {
        var publishers = new List<IPublisher>();
        // At the root, both the AllDepartments collection and every department in it are
        // subscribed, matching the iterator, which filters AllDepartments by SuperDepartment; a
        // change on any department can then reach the root node.
        if (object.Equals(innerObject, _registry.SecurityManager))
        {
            var departments = _registry.AllDepartments;
            publishers.Add(departments);
            publishers.AddRange(departments);
        }
        else if (innerObject is IDepartment childrenOwner)
        {
            // A department node listens to its positions and sub-departments collections and to
            // each item in them, since both groups appear as its children.
            publishers.Add(childrenOwner.Positions);
            publishers.AddRange(childrenOwner.Positions);

            publishers.Add(childrenOwner.SubDepartments);
            publishers.AddRange(childrenOwner.SubDepartments);
        }

        // Objects that are neither the security manager nor a department get an empty publisher
        // list.
        element.SubscribeChildren(publishers);
    }
}
