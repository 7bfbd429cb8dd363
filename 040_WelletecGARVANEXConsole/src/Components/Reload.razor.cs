/*
 * Routed at /console/reload, the component draws a loading placeholder whose form is picked by the
 * integer parameter type: 1 gives five indeterminate spinners in different theme colours, 2 a row
 * of nine spinners growing in size, 3 a tall wave-animated skeleton, and 4 one large light deep
 * purple spinner. Any other value, including the default 0, leaves the transparent paper empty.
 * Everything sits in one MudItem wrapping one borderless MudPaper, built directly through
 * RenderTreeBuilder calls.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    [Route("/console/reload")]
    public class Reload : ComponentBase
    {
        /// <summary>
        /// Chooses the placeholder variant; it is read on every render, so a changed value redraws
        /// a different indicator.
        /// </summary>
        [Parameter]
        public int type { get; set; } = 0;
        [Inject]
        private ISnackbar Snackbar { get; set; } = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(2);
                // A transparent background at full height and width lets the indicator blend into
                // whatever hosts the item, while flex-wrap with a small gap lays several spinners
                // side by side and wraps them on narrow widths.
                item.AddComponentParameter(3, "Style", "padding:1.25rem; height:100%; width:100%; background-color:transparent;");
                item.AddComponentParameter(4, "Class", "d-flex flex-wrap gap-1");
                // Elevation 0 removes the paper's shadow so only the indicators show.
                item.AddComponentParameter(5, "Elevation", 0);
                item.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
                {
                    if (type == 1)
                    {
                        // Five spinners differing only in colour (Default, Primary, Secondary,
                        // Success and Info), each animating continuously because Indeterminate is
                        // set.
                        paper.OpenComponent<MudProgressCircular>(7);
                        paper.AddComponentParameter(8, "Color", Color.Default);
                        paper.AddComponentParameter(9, "Style", "background-color:transparent;");
                        paper.AddComponentParameter(10, "Indeterminate", true);
                        paper.CloseComponent();
                        // Whitespace text is placed between consecutive spinners, after each of
                        // the first four.
                        paper.AddMarkupContent(11, "\r\n            ");
                        paper.OpenComponent<MudProgressCircular>(12);
                        paper.AddComponentParameter(13, "Color", Color.Primary);
                        paper.AddComponentParameter(14, "Style", "background-color:transparent;");
                        paper.AddComponentParameter(15, "Indeterminate", true);
                        paper.CloseComponent();
                        paper.AddMarkupContent(16, "\r\n            ");
                        paper.OpenComponent<MudProgressCircular>(17);
                        paper.AddComponentParameter(18, "Color", Color.Secondary);
                        paper.AddComponentParameter(19, "Style", "background-color:transparent;");
                        paper.AddComponentParameter(20, "Indeterminate", true);
                        paper.CloseComponent();
                        paper.AddMarkupContent(21, "\r\n            ");
                        paper.OpenComponent<MudProgressCircular>(22);
                        paper.AddComponentParameter(23, "Color", Color.Success);
                        paper.AddComponentParameter(24, "Style", "background-color:transparent;");
                        paper.AddComponentParameter(25, "Indeterminate", true);
                        paper.CloseComponent();
                        paper.AddMarkupContent(26, "\r\n            ");
                        paper.OpenComponent<MudProgressCircular>(27);
                        paper.AddComponentParameter(28, "Color", Color.Info);
                        paper.AddComponentParameter(29, "Style", "background-color:transparent;");
                        paper.AddComponentParameter(30, "Indeterminate", true);
                        paper.CloseComponent();
                    }
                    else if (type == 2)
                    {
                        // Sizes 1 to 9 give squares of 10px to 90px; for example, size 3 yields
                        // height:30px;width:30px. All nine iterations share sequence numbers 31 to
                        // 34 because the builder's sequence numbers mark a source position rather
                        // than a count.
                        for (int size = 1; size < 10; size++)
                        {
                            paper.OpenComponent<MudProgressCircular>(31);
                            paper.AddComponentParameter(32, "Color", Color.Info);
                            paper.AddComponentParameter(33, "Style", $"height:{size * 10}px;width:{size * 10}px;background-color:transparent;");
                            paper.AddComponentParameter(34, "Indeterminate", true);
                            paper.CloseComponent();
                        }
                    }
                    else if (type == 3)
                    {
                        // A 1200px rectangular skeleton with a wave animation, tall enough to
                        // stand in for a full page of content.
                        paper.OpenComponent<MudSkeleton>(35);
                        paper.AddComponentParameter(36, "SkeletonType", SkeletonType.Rectangle);
                        paper.AddComponentParameter(37, "Animation", Animation.Wave);
                        paper.AddComponentParameter(38, "Height", "1200px");
                        paper.AddComponentParameter(39, "Style", "color:aqua;lighting-color:aquamarine;background-color:transparent; ");
                        paper.CloseComponent();
                    }
                    else if (type == 4)
                    {
                        paper.OpenComponent<MudProgressCircular>(40);
                        // The spinner is sized to 90% of the paper and coloured by concatenating
                        // the palette value into the style string.
                        paper.AddComponentParameter(41, "Style", "height:90%;width:90%; color: " + Colors.DeepPurple.Lighten4 + ";");
                        paper.AddComponentParameter(42, "Striped", "true");
                        paper.AddComponentParameter(43, "Indeterminate", true);
                        paper.CloseComponent();
                    }
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
