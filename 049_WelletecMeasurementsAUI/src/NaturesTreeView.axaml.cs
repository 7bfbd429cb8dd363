/*
 * Lets users expand or collapse the selected NatureVM in a list box by keyboard or double-tap,
 * through its IsExpanded flag; a missing selection, another item type or a non-expandable nature
 * is ignored.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Data;
using Welletec.Avalonia;

namespace Welletec.Measurements.AUI;

public partial class NaturesTreeView : UserControl
{
    public NaturesTreeView() => InitializeComponent();

    void OnNaturesListKeyUp(object? sender, KeyEventArgs e)
    {
        if (sender is not ListBox list || list.SelectedItem is null) return;
        if (list.SelectedItem is not NatureVM nature || !nature.IsExpandable) return;

        switch (e.Key)
        {
            // Left only collapses and Right only expands, so a repeated press changes nothing.
            case Key.Left when nature.IsExpanded:
                nature.IsExpanded = false;
                break;
            case Key.Right when !nature.IsExpanded:
                nature.IsExpanded = true;
                break;
        }
    }
    void OnNaturesListDoubleTapped(object? sender, TappedEventArgs e)
    {
        if (sender is not ListBox list || list.SelectedItem is null) return;
        if (list.SelectedItem is not NatureVM nature || !nature.IsExpandable) return;

        // Double-tap toggles whichever state the item is in.
        nature.IsExpanded = !nature.IsExpanded;
    }
}
