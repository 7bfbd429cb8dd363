/*
 * Shows a modal list of saved filters and returns the one the user loads. It hosts a SavedFilters
 * component with CombineMode false and gives it OnFilterLoad as the load callback. When the child
 * calls back with a FilterModel, the dialog closes with that filter as its result data, so the
 * opener reads it from DialogResult.Data.
 */
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.Model;
using MudBlazor;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using static MudBlazor.Icons;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Severity = MudBlazor.Severity;
using System.Collections.Concurrent;
using System;
using System.Threading.Tasks;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Components
{
    public class SavedFiltersDialog : ComponentPlus
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudBlazor.MudDialog>(2);
                item.AddComponentParameter(3, "Class", "pa-0");
                // The dialog sizes itself to the filter list, and its height is capped at 70%.
                item.AddComponentParameter(4, "Style", "width:fit-content;height:fit-content;max-height:70%;");
                item.AddAttribute(5, "DialogContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<EditForm>(6);
                    content.AddComponentParameter(7, "Model", this);
                    content.AddComponentParameter(8, "class", "form-horizontal");
                    content.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<MudGrid>(10);
                        form.AddAttribute(11, "ChildContent", (RenderFragment)(grid =>
                        {
                            grid.OpenComponent<MudCard>(12);
                            grid.AddComponentParameter(13, "Style", "width:100%");
                            grid.AddComponentParameter(14, "Class", "pb-0 pt-2");
                            grid.AddComponentParameter(15, "Elevation", 0);
                            grid.AddAttribute(16, "ChildContent", (RenderFragment)(card =>
                            {
                                card.OpenComponent<MudCardContent>(17);
                                card.AddAttribute(18, "ChildContent", (RenderFragment)(cardContent =>
                                {
                                    cardContent.OpenComponent<SavedFilters>(19);
                                    cardContent.AddComponentParameter(20, "CombineMode", false);
                                    // Passed as a Func returning Task, so SavedFilters can await
                                    // the callback; OnFilterLoad closes this dialog.
                                    cardContent.AddComponentParameter(21, "OnLoadFilterFunc", new Func<FilterModel, Task>(OnFilterLoad));
                                    cardContent.CloseComponent();
                                }));
                                card.CloseComponent();
                            }));
                            grid.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
        /// <summary>
        /// Cascaded by the MudBlazor dialog host; with no host, OnFilterLoad does nothing because
        /// of the ?. call.
        /// </summary>
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }
        [Parameter]
        public FilterModel filter { get; set; } = null;
        /// <summary>
        /// The argument shadows the filter parameter property of the same name; the closed dialog's
        /// result carries the argument, the filter the user loaded.
        /// </summary>
        private async Task OnFilterLoad( FilterModel filter )
        {
            MudDialog?.Close( DialogResult.Ok( filter ) );
        }
        [Inject]
        private IDialogService DialogService { get; set; } = null;
    }
}
