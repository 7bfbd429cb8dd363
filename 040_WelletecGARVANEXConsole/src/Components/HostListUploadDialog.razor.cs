using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// Dialog around HostListUpload for one task; it closes on OK or once the upload view reports
    /// that hosts were added.
    /// </summary>
    public class HostListUploadDialog : ComponentPlus, IDisposable
    {

        /// <summary>
        /// Cascaded only when shown through the dialog service; rendered any other way this is null
        /// and every Close call throws.
        /// </summary>
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }


        [Parameter]
        public AgentPretenders PretenderListParameter { get; set; }

        [Parameter]
        public EventCallback AfterAddToTask { get; set; }

        [Parameter]
        public TaskModel job { get; set; } = null;


        [Inject]
        private IDialogService DialogService { get; set; } = null;


        [Inject]
        private NavigationManager navigation { get; set; } = null;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }

        public override void Dispose()
        {
            base.Dispose();
        }


        private async Task CloseAfterAddToTask()
        {
            // The dialog is closed before the caller's callback runs, so that handler always sees
            // it already gone.
            MudDialog.Close();
            if (AfterAddToTask.HasDelegate)
            {
                await AfterAddToTask.InvokeAsync();
            }
        }

        private void Cancel()
        {
            Refresh("", false);
            MudDialog.Cancel();
        }

        private void Submit()
        {
            // Same Close as after adding hosts, so the caller gets one result either way and can't
            // tell the two apart.
            MudDialog.Close();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This style block applies page-wide while the dialog is open, so it keeps every
            // button label on one line, not just these.
            builder.AddMarkupContent(0, "<style>\n    .mud-button-label {\n        white-space: nowrap;\n    }\n    .clm-row-small {\n        justify-items: center;\n    }\n</style>\n\n");
            builder.OpenComponent<MudDialog>(1);
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<HostListUpload>(3);
                content.AddComponentParameter(4, "job", job);
                content.AddComponentParameter(5, "Started", false);
                content.AddComponentParameter(6, "DialogMode", true);
                // This wiring makes a finished add close the dialog.
                content.AddComponentParameter(7, "AfterAddToTask", EventCallback.Factory.Create(this, new Func<Task>(CloseAfterAddToTask)));
                content.AddComponentParameter(8, "PretenderListParameter", PretenderListParameter);
                content.CloseComponent();
            }));
            builder.AddAttribute(9, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudStack>(10);
                actions.AddComponentParameter(11, "Row", true);
                actions.AddComponentParameter(12, "Class", "pb-3 justify-content-center w-100");
                actions.AddAttribute(13, "ChildContent", (RenderFragment)(outerStack =>
                {
                    outerStack.OpenComponent<MudStack>(14);
                    outerStack.AddComponentParameter(15, "Row", true);
                    outerStack.AddComponentParameter(16, "Class", "pb-3 justify-content-center w-100");
                    outerStack.AddAttribute(17, "ChildContent", (RenderFragment)(innerStack =>
                    {
                        // Sequence numbers must stay fixed per position so Blazor can diff
                        // renders.
                        innerStack.OpenComponent<MudButton>(18);
                        innerStack.AddComponentParameter(19, "Variant", Variant.Filled);
                        innerStack.AddComponentParameter(20, "Color", Color.Info);
                        innerStack.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(Submit)));
                        innerStack.AddComponentParameter(22, "DropShadow", true);
                        innerStack.AddAttribute(23, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(24, "OK");
                        }));
                        innerStack.CloseComponent();
                    }));
                    outerStack.CloseComponent();
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

    }
}
