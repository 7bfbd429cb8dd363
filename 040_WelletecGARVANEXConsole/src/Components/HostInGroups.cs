/*
 * Shows, as a MudBlazor dialog, the groups a host belongs to in a multi-select table and returns
 * the rows the user ticks. OnParametersSet loads the groups for the given host into data, and the
 * table binds its selection two-way to selected. Submit hands that set back through the cascaded
 * dialog instance, while Cancel closes the dialog with no result. The regim parameter only changes
 * the label on the submit button, and what is done with the returned groups is up to the code that
 * opened the dialog.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// The markup is built by hand in BuildRenderTree and its two fragment methods. Sequence
    /// numbers run on from one method to the next (content ends at 25, the actions attribute is 26
    /// and the actions start at 27), so each source position keeps one fixed number.
    /// </summary>
    public class HostInGroups : ComponentPlus
    {
        [Inject] private IDialogService DialogService { get; set; } = null;
        [Inject] private NavigationManager navigation { get; set; } = null;

        [CascadingParameter] IMudDialogInstance? MudDialog { get; set; }
        /// <summary>
        /// When null, OnParametersSet loads nothing and the table stays empty.
        /// </summary>
        [Parameter] public HostModel? host { get; set; } = null;
        
        [Parameter] public HostInGroupsRegim regim { get; set; }  // Добавление компьютера в группу или удаление из группы 

        /// <summary>
        /// Rows shown in the table, filled by OnParametersSet; the table is given this same set as
        /// its Items.
        /// </summary>
        private HashSet<GroupModel> data = new HashSet<GroupModel>();
        /// <summary>
        /// Starts empty and is replaced as a whole by the set the table reports through
        /// SelectedItemsChanged; Submit returns whichever set is current.
        /// </summary>
        private HashSet<GroupModel> selected = new HashSet<GroupModel>();
        
        /// <summary>
        /// Label of the submit button; it stays OK unless regim is Deleting.
        /// </summary>
        private string SubmitText = "OK";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
            builder.AddAttribute(26, "DialogActions", (RenderFragment)BuildDialogActions);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(2);
            builder.AddComponentParameter(3, "Style", "min-width:407px;");
            builder.AddComponentParameter(4, "Class", "align-self-start gap-4");
            builder.AddComponentParameter(5, "Height", "100vh");
            builder.AddComponentParameter(6, "Elevation", 0);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudTable<GroupModel>>(8);
                paper.AddComponentParameter(9, "Items", (IEnumerable<GroupModel>)data);
                paper.AddComponentParameter(10, "Dense", true);
                paper.AddComponentParameter(11, "Hover", true);
                paper.AddComponentParameter(12, "Bordered", true);
                paper.AddComponentParameter(13, "Striped", false);
                paper.AddComponentParameter(14, "FixedHeader", true);
                paper.AddComponentParameter(15, "MultiSelection", true);
                paper.AddComponentParameter(16, "Style", "overflow-x: auto;");
                paper.AddComponentParameter(17, "Elevation", 0);
                paper.AddComponentParameter(18, "SelectedItems", selected);
                // The table reports its new selection and the field is swapped for it, so the next
                // render passes that set back as SelectedItems.
                paper.AddComponentParameter(19, "SelectedItemsChanged",
                    EventCallback.Factory.Create<HashSet<GroupModel>>(this, value => selected = value));
                // A single empty header cell, matching the single name column in RowTemplate.
                paper.AddAttribute(20, "HeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudTh>(21);
                    header.CloseComponent();
                }));
                paper.AddAttribute(22, "RowTemplate", (RenderFragment<GroupModel>)(group => row =>
                {
                    row.OpenComponent<MudTd>(23);
                    row.AddAttribute(24, "ChildContent", (RenderFragment)(cell => cell.AddContent(25, group.Name)));
                    row.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(27);
            builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(30, "Отмена")));
            builder.CloseComponent();
            builder.AddMarkupContent(31, "\r\n        ");
            builder.OpenComponent<MudButton>(32);
            builder.AddComponentParameter(33, "Class", "ml-5");
            builder.AddComponentParameter(34, "Variant", Variant.Outlined);
            builder.AddComponentParameter(35, "Color", Color.Info);
            builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(content => content.AddContent(38, SubmitText)));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            if (host != null)
            {
                if (regim == HostInGroupsRegim.Deleting) SubmitText = "Удалить";

                PGSQLEngine pgEngine = session.pgEngine;

                var getter = new GroupGetter(session.pgEngine, session.Username);

                // Limits the group query to groups whose id appears in group_host next to this
                // host's id, so only groups the host is already in are listed.
                var filter = $"public.group.id IN (SELECT groupid FROM group_host WHERE hostid = {host.HostId})";

                // Rows go into a set, so an element equal to one already held is not added again.
                foreach (var el in getter.Get(filter)) 
                {  
                    data.Add(el);
                }
            }

            Refresh();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        private void Submit()
        {
            Refresh();
            // The code awaiting the dialog gets the selected HashSet<GroupModel> as the result's
            // data.
            MudDialog.Close(DialogResult.Ok(selected));
            
        }

        private void Cancel()
        {
            Refresh();
            // Closes the dialog as canceled, so no selection is returned.
            MudDialog.Cancel();
        }
    }
}
