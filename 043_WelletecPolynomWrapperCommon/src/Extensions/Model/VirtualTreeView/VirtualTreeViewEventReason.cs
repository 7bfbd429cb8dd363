/*
 * The reasons a virtual tree view event can carry, from a full reset to display, icon, children,
 * order and hierarchy changes.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

public enum VirtualTreeViewEventReason : uint
{
    None,
    Reset,
    DisplayValueChanged,
    IconCodeChanged,
    ChildrenChanged,
    ChildrenOrderChanged,
    ChildMoved,
    HierarchyChanged,
    // Members the application server's callers use.
    ItemsInsertion,
    ItemsRemoving,
    ContentChanged,
    FilteringThresholdReached,
    SelectionChanged
}
