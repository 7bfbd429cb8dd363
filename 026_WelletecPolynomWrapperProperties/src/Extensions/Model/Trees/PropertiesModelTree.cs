/*
 * Base tree for properties-model objects. It adds nothing to CommonTree except using a
 * PropertiesModelObjectInfoResolver as its object-info resolver.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Locations;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Trees;

public abstract class PropertiesModelTree : CommonTree
{
    private PropertiesModelObjectInfoResolver _objectInfoResolver;

    protected PropertiesModelTree(IModelRegistry modelRegistry, ISubscriptionsManager subscriptionsManager,
        IIdentificable root, IObjectIdGenerator objectIdGenerator, string className)
        : base(modelRegistry, subscriptionsManager, root, objectIdGenerator, className)
    { }

    /// <summary>
    /// Built from the tree's ModelRegistry on the first read and reused for every read after that.
    /// </summary>
    public override ObjectInfoResolver ObjectInfoResolver => _objectInfoResolver ??= new PropertiesModelObjectInfoResolver(ModelRegistry);
}
