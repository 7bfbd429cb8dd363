using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrappers.Tests;

/// <summary> Comparison and tree helpers of the Common wrapper, run without a storage. </summary>
public class CommonTests
{
    private static bool Iso13399(string reference, string value) =>
        (bool)typeof(Tree).Assembly.GetType("Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.ComparisonOperationIso13399")!
            .GetMethod("ISO13399")!.Invoke(null, [reference, value])!;

    [Fact]
    public void Iso13399_range_matches_a_value_whose_tolerance_group_lies_between_its_ends()
    {
        // Connection type, accuracy letter and four digits, then the tolerance group: 30$$ <= 35H6 <= 36$$.
        Assert.True(Iso13399("C5ABCG010030$$" + "C5ABCG020036$$", "C5ABCG012035H6"));
        Assert.True(Iso13399("C5ABCG010030$$" + "C5ABCG0200****", "C5ABCG012035H6"));
        Assert.False(Iso13399("C5ABCG010030$$" + "C5ABCG020034$$", "C5ABCG012035H6"));
    }

    private sealed class Node : IIdentificable
    {
        public short TypeId => 1;
        public int ObjectId => 1;
    }

    private sealed class CaptionTree(ISubscriptionsManager manager, IPublisher source)
        : Tree(manager, new Node(), null, new ObjectIdGenerator(), nameof(CaptionTree))
    {
        public string Caption { get; set; } = "A";
        public override VirtualTreeFilter Filter => null;
        public override ObjectInfoResolver ObjectInfoResolver => null;
        public override string GetDisplayValue(object @object) => Caption;
        public override void SubscribeDisplayValue(TreeElement element) => element.SubscribeDisplayValue(source);
    }

    [Fact]
    public void Tree_emits_view_events_queued_by_a_handler_of_an_emitted_one()
    {
        using var manager = new SubscriptionsManager();
        var source = new Publisher(manager);
        var tree = new CaptionTree(manager, source);
        Assert.Equal("A", tree.RootNode.DisplayName);
        var captions = new List<string>();
        var view = new Subscriber(manager)
        {
            EventProcessing = (_, _, _, @event) =>
            {
                if (@event is not VirtualTreeViewEvent { Reason: VirtualTreeViewEventReason.DisplayValueChanged } changed)
                    return;
                captions.Add(changed.Element.DisplayName);
                // The view's handler changes the model once more, which re-enters the tree.
                if (tree.Caption == "B")
                {
                    tree.Caption = "C";
                    manager.EmitEvent(source, new ValueChangedEvent());
                }
            }
        };
        manager.AddSubscription(view, tree, new SubscriptionInfo());

        tree.Caption = "B";
        manager.EmitEvent(source, new ValueChangedEvent());

        Assert.Equal(["B", "C"], captions);
    }
}
