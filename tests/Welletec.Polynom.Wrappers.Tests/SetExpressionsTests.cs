using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions;

namespace Welletec.Polynom.Wrappers.Tests;

public class SetExpressionsTests
{
    [Fact]
    public void A_union_of_an_intersection_and_a_union_of_the_same_items_simplifies_to_the_union()
    {
        var factory = new SetExpressionsFactory<string>();
        var intersection = factory.CreateIntersectionNode();
        intersection.AddToChildren([factory.CreateSimpleNode("A"), factory.CreateSimpleNode("B")]);
        var union = factory.CreateUnionNode();
        union.AddToChildren([factory.CreateSimpleNode("A"), factory.CreateSimpleNode("B")]);
        var root = factory.CreateUnionNode();
        root.AddToChildren([intersection, union]);
        var tree = factory.CreateTree();
        tree.AddToChildren(root);

        // (A ∩ B) ∪ (A ∪ B) is A ∪ B: the intersection lies inside the union and is not equal to it.
        var simplified = factory.CreateSetExpressionSimplifier().Simplify(tree, null);
        Assert.Equal("(A ∪ B)", factory.CreateSetExpressionPrinter().ToString(simplified));
    }

    [Fact]
    public void Removing_some_items_of_an_object_list_keeps_the_others()
    {
        using var manager = new SubscriptionsManager();
        var list = new ObjectListPublisher(manager);
        list.AddRange(["a", "b", "c"]);
        list.RemoveRange(["b"]);
        Assert.Equal(["a", "c"], list.Items);
    }
}
