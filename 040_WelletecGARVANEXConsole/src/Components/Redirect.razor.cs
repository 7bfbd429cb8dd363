/*
 * Routed at /console/redirect, the component renders an empty full-width MudBlazor container and,
 * on initialization, sends the user to the redirect address held on the session's area, reporting
 * failure in a snackbar.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    [Route("/console/redirect")]
    public class Redirect : ComponentPlus
    {
        [Parameter]
        public string param { get; set; }
        [Inject]
        private IJSRuntime JS {

            get; set;
        } = null;
        [Inject]
        private NavigationManager navigator { get; set; } = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "Class", "px-0");
            builder.AddComponentParameter(2, "MaxWidth", MaxWidth.False);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudGrid>(4);
                container.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(6);
                    grid.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {


            // The null-conditional chain turns a missing session or area into an empty string, so
            // navigation is only attempted when an address is actually set.
            if (!(session?.area?.RedirectAddress??"").Empty())
            {
                session.ResetIDLE($"Redirect {session.area.RedirectAddress}");
                try
                {
                    navigator.NavigateTo(session.area.RedirectAddress);
                }
                catch (Exception ex)
                {
                    // If navigation throws, the exception message is shown as an error snackbar
                    // and the script function GoBack is invoked, with script errors ignored.
                    Snackbar.Add($"Не удается перейти к указанной странице: {ex.Message}", Severity.Error);
                    await JS.InvokeVoidAsyncIgnoreErrors("GoBack");
                }
            }
        }
    }
}
