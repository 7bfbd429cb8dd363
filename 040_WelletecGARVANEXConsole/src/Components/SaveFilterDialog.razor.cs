/*
 * Shows a modal form for naming and saving a search filter, and for turning that filter into a new
 * dynamic group. On initialization the filter comes from one of two places. If the caller supplies
 * FilterParameter, that object is used. Otherwise it is built by GetFilterModel on a search model,
 * either the passed one or the session area's. The render tree shows the filter's editable name,
 * author, creation time and description, plus its JSON in development. Pressing OK runs Submit,
 * which validates the name through the captured CustomValidation, stores the filter through the
 * session's pgEngine, broadcasts FILTER_ADD and closes with the new id; a caller-supplied filter
 * is not saved, and the dialog just closes with 0.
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
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Components
{
    public class SaveFilterDialog : ComponentPlus
    {
        /// <summary>
        /// Cascaded by the MudBlazor dialog host. Every close or cancel call uses ?., so nothing
        /// happens if the component is rendered outside a dialog.
        /// </summary>
        [CascadingParameter]
        private IMudDialogInstance  MudDialog { get; set; }
        /// <summary>
        /// When set, OnInitialized assigns this same object to filter rather than a copy. Name
        /// edits in the text field therefore change the caller's object at once, and Submit skips
        /// saving for it.
        /// </summary>
        [Parameter]
        public FilterModel FilterParameter { get; set; } = null;
        /// <summary>
        /// Source used to build a filter when FilterParameter is null. OnInitialized replaces a
        /// null value with the session area's search model.
        /// </summary>
        [Parameter]
        public SearchModel searchModel { get; set; } = null;
        /// <summary>
        /// The filter being shown and edited. It stays null until the awaited GetFilterModel call
        /// in OnInitialized returns, and remains null if that call throws. While it is null, the
        /// render tree leaves out the whole field block.
        /// </summary>
        private FilterModel? filter = null;
        /// <summary>
        /// Filled by the reference capture inside the render tree, so it is null before the first
        /// render; Submit therefore calls it with ?.
        /// </summary>
        private CustomValidation validation;
        private List<string> OSCriteria;
        private List<string> ProductCriteria;

        /// <summary>
        /// Sequence numbers are literal constants so Blazor's diff can match frames across renders.
        /// Keep each one unique and in source order when editing; gaps in the numbering are
        /// harmless.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudBlazor.MudDialog>(2);
                item.AddComponentParameter(3, "Class", "pa-0");
                item.AddComponentParameter(4, "Style", "width:600px; height:650px;");
                item.AddAttribute(5, "DialogContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<EditForm>(6);
                    // The component itself is the EditForm model, so DataAnnotationsValidator
                    // checks annotated members of this class. The filter-name rules come from
                    // Submit through CustomValidation instead.
                    content.AddComponentParameter(7, "Model", this);
                    content.AddComponentParameter(8, "class", "form-horizontal");
                    content.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        form.OpenComponent<MudGrid>(10);
                        form.AddAttribute(11, "ChildContent", (RenderFragment)(grid =>
                        {
                            grid.OpenComponent<MudCard>(12);
                            grid.AddComponentParameter(13, "Style", "width:100%");
                            grid.AddComponentParameter(14, "Class", "pb-0");
                            grid.AddComponentParameter(15, "Elevation", 0);
                            grid.AddAttribute(16, "ChildContent", (RenderFragment)(card =>
                            {
                                card.OpenComponent<MudCardContent>(17);
                                card.AddAttribute(18, "ChildContent", (RenderFragment)(cardContent =>
                                {
                                    cardContent.OpenComponent<DataAnnotationsValidator>(19);
                                    cardContent.CloseComponent();
                                    cardContent.OpenComponent<CustomValidation>(21);
                                    // Stores the rendered CustomValidation instance in validation,
                                    // so Submit can clear and display its errors.
                                    cardContent.AddComponentReferenceCapture(22, value => validation = (CustomValidation)value);
                                    cardContent.CloseComponent();
                                    // Skips the name, author, date and tabs block while filter is
                                    // null, for example before GetFilterModel returns or after it
                                    // failed. The validators, summary and OK button still render.
                                    if (filter != null)
                                    {
                                        cardContent.OpenComponent<MudItem>(23);
                                        cardContent.AddComponentParameter(24, "xs", 12);
                                        cardContent.AddComponentParameter(25, "Class", "align-content-start");
                                        cardContent.AddAttribute(26, "ChildContent", (RenderFragment)(filterItem =>
                                        {
                                            filterItem.OpenComponent<MudStack>(27);
                                            filterItem.AddComponentParameter(28, "Row", false);
                                            filterItem.AddAttribute(29, "ChildContent", (RenderFragment)(fields =>
                                            {
                                                fields.OpenComponent<MudTextField<string>>(30);
                                                fields.AddComponentParameter(31, "Value", filter.Name);
                                                // Writes the typed name straight into filter.Name
                                                // and refreshes. No copy is kept, so the change
                                                // stays even if the dialog is closed without saving.
                                                fields.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, (string name) =>
                                                {
                                                    filter.Name = name;
                                                    Refresh();
                                                }));
                                                fields.AddComponentParameter(33, "Label", "Наименование фильтра");
                                                fields.AddComponentParameter(34, "Variant", Variant.Outlined);
                                                fields.AddComponentParameter(35, "Lines", 3);
                                                fields.CloseComponent();

                                                fields.OpenComponent<MudStack>(37);
                                                fields.AddComponentParameter(38, "Row", true);
                                                fields.AddAttribute(39, "ChildContent", (RenderFragment)(authorRow =>
                                                {
                                                    authorRow.OpenComponent<MudText>(40);
                                                    authorRow.AddComponentParameter(41, "Color", Color.Info);
                                                    authorRow.AddAttribute(42, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(43, "Автор")));
                                                    authorRow.CloseComponent();
                                                    authorRow.OpenComponent<MudText>(45);
                                                    authorRow.AddAttribute(46, "ChildContent", (RenderFragment)(text => text.AddContent(47, filter.Author)));
                                                    authorRow.CloseComponent();
                                                }));
                                                fields.CloseComponent();

                                                fields.OpenComponent<MudStack>(49);
                                                fields.AddComponentParameter(50, "Row", true);
                                                fields.AddAttribute(51, "ChildContent", (RenderFragment)(dateRow =>
                                                {
                                                    dateRow.OpenComponent<MudText>(52);
                                                    dateRow.AddComponentParameter(53, "Color", Color.Info);
                                                    dateRow.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(55, "Дата создания")));
                                                    dateRow.CloseComponent();
                                                    dateRow.OpenComponent<MudText>(57);
                                                    dateRow.AddAttribute(58, "ChildContent", (RenderFragment)(text => text.AddContent(59, filter.CreateTime)));
                                                    dateRow.CloseComponent();
                                                }));
                                                fields.CloseComponent();

                                                fields.OpenComponent<MudTabs>(61);
                                                fields.AddComponentParameter(62, "Elevation", 1);
                                                fields.AddComponentParameter(63, "Rounded", true);
                                                fields.AddComponentParameter(64, "ApplyEffectsToContainer", true);
                                                fields.AddComponentParameter(65, "PanelClass", "pa-4");
                                                fields.AddAttribute(66, "ChildContent", (RenderFragment)(tabs =>
                                                {
                                                    tabs.OpenComponent<MudTabPanel>(67);
                                                    tabs.AddComponentParameter(68, "Text", "Описание фильтра");
                                                    tabs.AddAttribute(69, "ChildContent", (RenderFragment)(descriptionTab =>
                                                    {
                                                        descriptionTab.OpenComponent<MudPaper>(70);
                                                        descriptionTab.AddComponentParameter(71, "Class", "d-flex pa-2");
                                                        descriptionTab.AddComponentParameter(72, "Style", "height:204px; width:513px; border:#a7a7a7 0.063rem solid; overflow:auto");
                                                        descriptionTab.AddComponentParameter(73, "Elevation", 0);
                                                        descriptionTab.AddAttribute(74, "ChildContent", (RenderFragment)(paper =>
                                                        {
                                                            paper.OpenComponent<MudItem>(75);
                                                            paper.AddComponentParameter(76, "Class", "mr-4");
                                                            paper.AddAttribute(77, "ChildContent", (RenderFragment)(text => text.AddContent(78, filter.Content)));
                                                            paper.CloseComponent();
                                                        }));
                                                        descriptionTab.CloseComponent();
                                                    }));
                                                    tabs.CloseComponent();
                                                    // The JSON tab is rendered only when the workspace
                                                    // reports a development environment.
                                                    if (workSpace.IsDevelopment)
                                                    {
                                                        tabs.OpenComponent<MudTabPanel>(79);
                                                        tabs.AddComponentParameter(80, "Text", "Json");
                                                        tabs.AddAttribute(81, "ChildContent", (RenderFragment)(jsonTab =>
                                                        {
                                                            jsonTab.OpenComponent<MudPaper>(82);
                                                            jsonTab.AddComponentParameter(83, "Class", "d-flex pa-2");
                                                            jsonTab.AddComponentParameter(84, "Style", "width:100%");
                                                            jsonTab.AddAttribute(85, "ChildContent", (RenderFragment)(paper =>
                                                            {
                                                                // A pre element keeps the line breaks and
                                                                // indentation of the serialized JSON.
                                                                paper.OpenElement(86, "pre");
                                                                paper.AddContent(87, filter.Json);
                                                                paper.CloseElement();
                                                            }));
                                                            jsonTab.CloseComponent();
                                                        }));
                                                        tabs.CloseComponent();
                                                    }
                                                }));
                                                fields.CloseComponent();
                                            }));
                                            filterItem.CloseComponent();
                                        }));
                                        cardContent.CloseComponent();
                                    }
                                }));
                                card.CloseComponent();
                            }));
                            grid.CloseComponent();

                            grid.OpenComponent<MudItem>(89);
                            grid.AddComponentParameter(90, "xs", 12);
                            grid.AddComponentParameter(91, "Class", "pt-0");
                            grid.AddAttribute(92, "ChildContent", (RenderFragment)(summaryItem =>
                            {
                                summaryItem.OpenComponent<MudText>(93);
                                summaryItem.AddComponentParameter(94, "Color", Color.Error);
                                summaryItem.AddAttribute(95, "ChildContent", (RenderFragment)(text =>
                                {
                                    // Lists messages from both validators, including the "Name"
                                    // errors that Submit pushes through
                                    // CustomValidation.DisplayErrors.
                                    text.OpenComponent<ValidationSummary>(96);
                                    text.CloseComponent();
                                }));
                                summaryItem.CloseComponent();
                            }));
                            grid.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                item.AddAttribute(97, "DialogActions", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<MudStack>(98);
                    actions.AddComponentParameter(99, "Row", true);
                    actions.AddAttribute(100, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<MudButton>(101);
                        buttons.AddComponentParameter(102, "Class", "mr-4 mb-4");
                        buttons.AddComponentParameter(103, "Variant", Variant.Filled);
                        buttons.AddComponentParameter(104, "Color", Color.Info);
                        // OK is the only action button in the render tree, and it runs Submit.
                        buttons.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                        buttons.AddAttribute(106, "ChildContent", (RenderFragment)(text => text.AddContent(107, "OK")));
                        buttons.CloseComponent();
                    }));
                    actions.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Copies Content and Name from FilterParameter into filter on each parameter update, but
        /// only once both exist. When filter was assigned from FilterParameter, both refer to the
        /// same object and the copy changes nothing.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (FilterParameter != null) {
                if (filter != null ) {
                    filter.Content = FilterParameter.Content;
                    filter.Name = FilterParameter.Name;
                }
            }
        }
        /// <summary>
        /// Picks the filter source. A supplied FilterParameter wins; otherwise the filter is
        /// fetched from the search model. Because the method awaits GetFilterModel, the first
        /// render can happen while filter is still null, and Refresh afterwards lets the page
        /// redraw once it is set.
        /// </summary>
        protected override async void OnInitialized()
        {

            // Prefers the passed search model and falls back to the session area's one; either
            // part of that chain may be null, leaving searchModel null and filter unset.
            searchModel = searchModel ?? session?.area?.searchModel;
            if (FilterParameter == null)
            {
                if (searchModel != null)
                {
                    try
                    {
                        filter = await searchModel.GetFilterModel(true);
                    }
                    catch (Exception)
                    {
                        // On any exception the user sees an error snackbar and filter stays null,
                        // so only the empty form and OK button appear.
                        Snackbar.Add("Не удалось получить данные фильтра", Severity.Error);
                    }
                }
            }
            else
                filter = FilterParameter;
            Refresh();

            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Validates and saves only a filter built here, that is when FilterParameter is null and
        /// filter exists; every other case closes with DialogResult.Ok(0). Validation clears old
        /// messages first, then checks the name length, saves when there are no errors and closes
        /// with the stored id.
        /// </summary>
        private void Submit()
        {
            Refresh();
            if ( FilterParameter == null && filter != null) {
                validation?.ClearErrors();
                Dictionary<string, List<string>> errors = new();
                // Name rules checked in order, keeping at most one entry under the "Name" key. A
                // name of length 0 is rejected as empty, length 501 is rejected as too long, and
                // lengths 1 through 500 pass.
                if (filter == null)
                    errors.Add("Name", new List<string>() { "Неверные данные", "Не удалось получить данные фильтра" });
                else if (filter.Name.Length == 0)
                    errors.Add("Name", new List<string>() { "Неверные данные", "Наименование фильтра не может быть пустым" });
                else if (filter.Name.Length > 500)
                    errors.Add("Name", new List<string>() { "Неверные данные", "Наименование фильтра не может быть длинее 500 символов" });
                // With no errors the filter is saved; otherwise the collected messages are shown
                // through CustomValidation and the dialog stays open.
                if (filter != null && errors.Count() == 0)
                {
                    Refresh();
                    // The using block disposes the connection after the save or after the failed
                    // attempt; a failed connection goes to NoConnect and the dialog stays open.
                    using (var con = session.pgEngine.GetConnection("SaveFilterDialog", null))
                    {
                        if (con.IsSuccess)
                        {
                            // The filter's Json is refreshed from its current state before saving,
                            // so the stored record carries the latest name and content.
                            string json = filter.Serialize();
                            filter.Json = json;
                            // SaveHostFilter receives the open connection, the filter and the
                            // current user name, and its returned id is what the dialog passes
                            // back.
                            int id = session.pgEngine.SaveHostFilter(con, filter, session.Username);
                            if (id > 0)
                                if (FilterParameter != null)
                                {
                                    FilterParameter.ID = id;
                                }
                            // The FILTER_ADD event goes out with the current user name, and it is
                            // sent whether or not the returned id is above zero.
                            workSpace.NotifyPlease(filter, new DataEventArgs(INTERNAL_EVENT.FILTER_ADD, null, session.Username));

                            // The caller receives the saved id as the dialog result data.
                            MudDialog?.Close(DialogResult.Ok(id));

                        }
                        else NoConnect();
                    }
                }
                else validation?.DisplayErrors(errors);
            }
            else
            {
                // Reached for a caller-supplied filter, or when no filter could be built; the
                // caller gets 0 as the result data.
                MudDialog?.Close(DialogResult.Ok(0));
            }
        }
        /// <summary>
        /// Builds a dynamic group from the current filter. It opens a connection, asks for group
        /// details in GroupDialog, attaches the serialized filter to the returned GroupModel, and
        /// prepares the group's own search model. Finally it adds the group to the session's group
        /// list. A null filter shows the error snackbar, and a failed connection calls NoConnect.
        /// </summary>
        private async Task AddGroup()
        {
            if (filter != null)
            {
                using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("AddDynamicGroup", null))
                {
                    if (con.IsSuccess)
                    {
                        DialogParameters parameters = new DialogParameters();

                        // GroupDialog receives the newGroup flag and the filter itself as its
                        // parameters.
                        parameters.Add("newGroup", true);
                        parameters.Add("Filter", filter);

                        DialogOptions options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.ExtraSmall, NoHeader = false };

                        var dialog = await DialogService.ShowAsync<GroupDialog>("Новая динамическая группа", parameters, options);
                        var result = await dialog.Result;
                        // A canceled dialog, or result data that is not a GroupModel, leaves the
                        // group list unchanged.
                        if (result != null && !result.Canceled)
                        {
                            GroupModel? group = result.Data as GroupModel;
                            if (group != null) {

                                // Работа с фильтром
                                filter.Json = filter.Serialize();
                                // The group keeps both the filter object and its freshly
                                // serialized JSON, so both reflect the filter's current state.
                                group.Filter = filter;
                                group.FilterJson = filter.Json;

                                // Each group gets its own SearchModel built from the workspace,
                                // the session's pgEngine, the logger factory and the user name, so
                                // it does not share state with the dialog's searchModel.
                                group.GroupSearchModel = new SearchModel(workSpace, session.pgEngine, loggerFactory, session.Username, "group filter", false);
                                // При загрузке фильтра команлист не затираем
                                // при работе динамической группы первый поиск будем производить отдельной командой, вручную
                                //--------------------------------------------------------
                                await group.GroupSearchModel.LoadFilter(filter, true, con);
                                // The first search reuses the connection opened at the start of
                                // AddGroup and runs only after LoadFilter completes.
                                await group.GroupSearchModel.Search(filter, con);
                                //--------------------------------------------------------

                                // Добавляем группу в базу и в дерево и уведомляем все открытые окна ( и это окно тоже ), чтобы дерево разгрузилось
                                var opResult  = session.area.groupList.Add(group, true );

                                // Add returns a pair; a null first item means the group was not
                                // added, and the second item is the message shown in the error
                                // notification.
                                if (opResult.Item1 == null) {
                                    notifyService.AddNotify(MyName, "Ошибка при выполнении операции : " + opResult.Item2, Severity.Error, true, false, session.Username, session.Username);
                                }

                            }
                            // Refreshes after any accepted GroupDialog result, including one whose
                            // data is not a GroupModel.
                            Refresh();
                        }
                    }
                    else NoConnect();
                }
            }
            else
                Snackbar.Add("Не удалось получить данные фильтра", Severity.Error);
        }
        /// <summary>
        /// Refreshes, then cancels the dialog so the caller receives a canceled result instead of
        /// an id.
        /// </summary>
        private void Cancel()
        {
            Refresh();
            MudDialog?.Cancel();
        }
        /// <summary>
        /// Provided by Blazor dependency injection; AddGroup uses it to open GroupDialog.
        /// </summary>
        [Inject]
        private IDialogService DialogService { get; set; } = null;
    }
}
