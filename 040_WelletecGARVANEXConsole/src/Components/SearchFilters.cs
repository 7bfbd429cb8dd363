/*
 * Renders one SavedFilters child inside nested MudBlazor containers, passing it the session's
 * current filter, combine mode and SelectFilter as its callback. When the child reports a filter
 * as selected or deselected, SelectFilter adds it to or removes it from the search model's
 * conditions and then refreshes. Refresh and RefreshAsync run the base refresh first, then forward
 * it to the captured child so the saved-filter list redraws too.
 */
using Welletec.GARVANEX.Console.Data.Model;
using MudBlazor;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Welletec.GARVANEX.Console.Components;

public class SearchFilters : ComponentPlus
{
    private void DeleteFilter(FilterModel filter)
    {

    }

    private void UpdateCriteria()
    {
        // The null-conditional chain skips the update when any link is missing, but the refresh
        // still runs.
        session?.area?.searchModel?.SearchFilters?.UpdateCriteria();
        Refresh("");
    }

    private readonly SemaphoreSlim refreshSemaphore = new(1, 1);

    public override void Refresh(string source = "", bool required = false)
    {
        base.Refresh(source, required);
        // The reference is null until the first render captures it.
        refSavedFilters?.Refresh();
    }

    public override async Task RefreshAsync(string source = "", bool required = false)
    {
        await base.RefreshAsync(source, required);
        if (refSavedFilters != null)
            await refSavedFilters.RefreshAsync();
    }

    private Func<bool, string> joinConverter = p => p ? "И" : "ИЛИ";

    private string infoFormat = "{first_item}-{last_item} из {all_items}";

    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree.
    /// </summary>
    SavedFilters refSavedFilters;

    public async Task SelectFilter(FilterModel filter, bool sel)
    {
        // Conditions are matched by ID rather than by object reference.
        var conditionFilter = session.area.searchModel.SearchFilters.Conditions.Find(f => f.ID == filter.ID);

        // Selecting a filter that is already present, or deselecting one that is absent, changes
        // nothing; selecting ID 5 twice leaves one condition.
        if (sel)
        {
            if (conditionFilter == null)
                session.area.searchModel.SearchFilters.AddFilter(filter);
        }
        else
        {
            if (conditionFilter != null)
                session.area.searchModel.SearchFilters.RemoveFilter(conditionFilter);
        }

        Refresh();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers must stay fixed and unique so the renderer can match frames between
        // renders.
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "Class", "gap-2");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<MudPaper>(3);
            itemBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudStack>(5);
                paperBuilder.AddComponentParameter(6, "Row", false);
                paperBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudItem>(8);
                    stackBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(innerBuilder =>
                    {
                        innerBuilder.OpenComponent<SavedFilters>(10);
                        innerBuilder.AddComponentParameter(11, "FilterParameter", session.area.searchModel.CurrentFilter);
                        innerBuilder.AddComponentParameter(12, "SelectFilterFunc", new Func<FilterModel, bool, Task>(SelectFilter));
                        innerBuilder.AddComponentParameter(13, "CombineMode", true);
                        innerBuilder.AddComponentReferenceCapture(14, value => refSavedFilters = (SavedFilters)value);
                        innerBuilder.CloseComponent();
                    }));
                    stackBuilder.CloseComponent();
                }));
                paperBuilder.CloseComponent();
            }));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
