/*
 * Renders a small confirmation dialog with a message and two buttons. Cancel closes the dialog as
 * cancelled, and OK closes it with a true Ok result. Both work through the dialog instance that
 * MudBlazor cascades when the component is opened through its dialog service.
 */
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public class ConfirmDialog: ComponentPlus
    {
        /// <summary>
        /// Cascaded by MudBlazor's dialog host; Submit and Cancel depend on it, so the component is
        /// meant to be opened as a dialog.
        /// </summary>
        [CascadingParameter] IMudDialogInstance? MudDialog { get; set; }
        [Parameter] public string ContentText { get; set; } = "Подтвердите";
        [Parameter] public string CancelButtonText { get; set; } = "Отмена";
        [Parameter] public string OKButtonText { get; set; } = "OK";
        /// <summary>
        /// Applied only to the filled OK button; the Cancel button keeps its default color.
        /// </summary>
        [Parameter] public Color Color { get; set; } 

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudDialog>(2);
                item.AddComponentParameter(3, "Class", "pa-0");
                item.AddComponentParameter(4, "Style", "width:340px; height:fit-content;");
                item.AddAttribute(5, "DialogContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(6);
                    content.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
                    {
                        // The message text, "Подтвердите" unless the caller supplies ContentText.
                        text.AddContent(8, ContentText);
                    }));
                    content.CloseComponent();
                }));
                item.AddAttribute(9, "DialogActions", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<MudItem>(10);
                    actions.AddComponentParameter(11, "Class", " px-3 pt-6 pb-3 d-flex justify-content-center");
                    actions.AddAttribute(12, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<MudButton>(13);
                        // Both buttons use EventCallback bound to this component, so Blazor
                        // handles re-rendering after each click.
                        buttons.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                        buttons.AddAttribute(15, "ChildContent", (RenderFragment)(label =>
                        {
                            label.AddContent(16, CancelButtonText);
                        }));
                        buttons.CloseComponent();
                        buttons.OpenComponent<MudButton>(17);
                        buttons.AddComponentParameter(18, "Color", Color);
                        buttons.AddComponentParameter(19, "Variant", Variant.Filled);
                        buttons.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                        buttons.AddAttribute(21, "ChildContent", (RenderFragment)(label =>
                        {
                            label.AddContent(22, OKButtonText);
                        }));
                        buttons.CloseComponent();
                    }));
                    actions.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Re-renders first, then closes with DialogResult.Ok(true). A caller awaiting the dialog
        /// result sees Canceled false and Data true.
        /// </summary>
        void Submit()
        {
            Refresh();
            MudDialog.Close(DialogResult.Ok<bool>(true));    
        }
        /// <summary>
        /// Closes the dialog as cancelled, so a caller awaiting the result sees Canceled true with
        /// no data.
        /// </summary>
        void Cancel()
        {
            Refresh();
            MudDialog.Cancel();
        }
    }
}
