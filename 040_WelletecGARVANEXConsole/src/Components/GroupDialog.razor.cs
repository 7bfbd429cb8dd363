/*
 * Edits an existing group or creates a new one in a MudBlazor dialog. OnParametersSet chooses
 * between keeping the passed group and building a blank one tied to the current filter and session
 * user. Name edits go through GroupNameChanged, which marks the dialog as changed and re-runs
 * GroupNameValidate. That validator sets the shared validationError flag that SaveEnabled, Submit
 * and LoadFilter all read. Submit closes the dialog with the group as its result. LoadFilter may
 * ask the user before dropping unsaved edits, then loads the filter and leaves for the search
 * page.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data.Model;

namespace Welletec.GARVANEX.Console.Components;

public partial class GroupDialog : ComponentPlus
{
    private const string domainSvg = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><path d=\"M12,7V3H2v18h20V7H12z M6,19H4v-2h2V19z M6,15H4v-2h2V15z M6,11H4V9h2V11z M6,7H4V5h2V7z M10,19H8v-2h2V19z M10,15H8v-2h2 V15z M10,11H8V9h2V11z M10,7H8V5h2V7z M20,19h-8v-2h2v-2h-2v-2h2v-2h-2V9h8V19z M18,11h-2v2h2V11z M18,15h-2v2h2V15z\"/></g>";

    private MudTextField<string> groupName;

    [CascadingParameter] IMudDialogInstance MudDialog { get; set; }
    [Parameter] public GroupModel group { get; set; }
    [Parameter] public bool newGroup { get; set; }
    public bool Dense_CheckBox { get; set; } = true;
    [Parameter] public FilterModel Filter { get; set; } = null;

    private string ButtonText = "Добавить";
    bool Updated { get; set; } = false;
    private bool validationError = false;

    [Inject] IDialogService DialogService { get; set; } = null;
    [Inject] NavigationManager navigation { get; set; } = null;
    [Inject] IJSRuntime JsRuntime { get; set; } = null;

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // A passed group is kept only when newGroup is false. When newGroup is true, any passed
        // group is replaced by a blank model owned by session.Username that carries the Filter
        // parameter.
        if (!newGroup && group != null)
        {
            ButtonText = "Сохранить";

        }
        else
        {
            ButtonText = "Добавить";
            group = new GroupModel(null, 0, "", "", session.Username, false, "", "");
            group.Filter = Filter;
        }
        Refresh("", false);
        // The field reference is null until the first render, so no focus happens on the first
        // pass. The returned task is not awaited.
        groupName?.FocusAsync();
    }

    private async Task GroupNameChanged(string name)
    {
        if (group != null)
        {
            group.Name = name;
            // Marks unsaved edits for LoadFilter. Only Submit clears this flag.
            Updated = true;
            groupName?.Validate();
            Refresh("", false);
        }
    }

    private bool SaveEnabled()
    {
        if (group != null)
        {
            // An empty name disables saving whatever the flag says. The flag reflects only the
            // most recent validation run.
            if (group.Name.Empty()) return false;
            return !validationError;
        }
        return false;
    }

    /// <summary>
    /// As an iterator, this resets and sets validationError only when the caller enumerates it.
    /// Only the first failing rule yields a message. For example, "A" fails the two-character
    /// minimum, and "1ab" passes the character set but fails the start-letter rule.
    /// </summary>
    private IEnumerable<string> GroupNameValidate(string name)
    {
        validationError = false;

        if (string.IsNullOrWhiteSpace(name))
        {
            validationError = true;
            yield return "Обязательное поле";
            yield break;
        }
        if (name.Length > 64)
        {
            validationError = true;
            yield return "Максимум 64 символа";
        }
        else if (name.Length < 2)
        {
            validationError = true;
            yield return "Минимум 2 символа";
        }
        else if (!Regex.IsMatch(name, @"^[a-zA-Zа-яА-Я 0-9!@#$%^&*()|_+-]*$"))
        {
            validationError = true;
            yield return "Только буквы, цифры, пробел  и символы !@#$%^&*()|_+-";
        }
        else if (!Regex.IsMatch(name.ToUpper(), @"^[A-ZА-Я]\w+"))
        {
            validationError = true;
            yield return "Имя должно начинаться с буквы";
        }
    }
    private async Task LoadFilter(FilterModel filter)
    {
        if (session?.area?.searchModel != null)
        {
            if (Updated)
            {//данные еще не сохранили
                bool savedOK = true;
                // Validate refreshes the flag first. An invalid or empty name triggers the
                // confirmation, and declining or dismissing it returns without loading.
                if (SaveEnabled())
                {
                    groupName?.Validate();
                    if (validationError)
                    {
                        savedOK = false;
                    }
                }
                else
                    savedOK = false;
                if (!savedOK)
                {
                    var result = await DialogService.ShowMessageBox("Невозможно сохранить данные группы! ", "Перейти в <Окно поиска>? ", yesText: "Да, перейти", cancelText: "Отмена");
                    if (!result.GetValueOrDefault())
                    {
                        return;
                    }
                }
            }

            // Navigation, the snackbar and closing happen only when the load reports success. The
            // dialog closes with the group even though it was not submitted.
            if (await session.area.searchModel.LoadFilter(filter, true))
            {
                navigation.NavigateTo("/console/computers/filter", false, false);
                Snackbar.Add("Фильтр загружен: " + filter.Name, Severity.Success);
                MudDialog.Close(DialogResult.Ok(group));
            }
        }

    }
    private void Submit()
    {
        groupName?.Validate();
        // The dialog closes only if the validation just run found no error. Otherwise it stays
        // open with the message shown.
        if (!validationError)
        {
            Updated = false;
            Refresh("", false);
            MudDialog.Close(DialogResult.Ok(group));
        }
    }

    private void Cancel()
    {
        // Cancelling closes the dialog without a result, so no edits are returned.
        Refresh("", false);
        MudDialog.Cancel();
    }
}
