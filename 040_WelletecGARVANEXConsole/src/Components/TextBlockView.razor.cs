/*
 * Blazor component that renders a TextBlock and can be expanded or collapsed; the starting state
 * comes from DefaultExpanded, and ToggleExpand flips it locally after that.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Welletec.GARVANEX.Console.Components;

public partial class TextBlockView : ComponentBase
{
    [Parameter]
    public TextBlock Block { get; set; } = new TextBlock();

    [Parameter]
    public bool DefaultExpanded { get; set; } = false;

    private bool IsExpanded { get; set; }

    protected override void OnInitialized()
    {
        // OnInitialized runs once per instance, so a later change to DefaultExpanded from the
        // parent does not reset a state the user has already toggled.
        IsExpanded = DefaultExpanded;
    }

    private void ToggleExpand()
    {
        IsExpanded = !IsExpanded;
    }
}
