/*
 * Code-behind for a Razor component that keeps two child LinuxScript components and raises a
 * callback when a script changes. Each parameter update runs Refresh, which refreshes the base
 * component and then every child that exists.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;

namespace Welletec.GARVANEX.Console.Components;

public partial class LinuxScripts:Data.ComponentPlus {
    [Parameter]
    public string scriptLabel { get; set; } = "";
    [Parameter]
    public Data.LauncherData? selData { get; set; }
    LinuxScript? linScriptBefore;
    LinuxScript? linScriptAfter;
    /// <summary>
    /// Запуск скриптов выбранного исполняемого файла
    /// </summary>
    [Parameter]
    public LinuxCommandParameter? linParam { get; set; }
    [Parameter]
    public bool? ScriptReadOnly { get;set; } 

    [Parameter]
    public EventCallback OnParameterChanged { get; set; }

    public override void Refresh(string source = "", bool required = false) {
        // Skips the whole refresh, children included, while Overwhelmed is true, unless the caller
        // forces it with required.
        if (Overwhelmed && !required)
            return;
        base.Refresh(source, required);
        // Either child may be null, so each is checked before being refreshed with the same
        // arguments.
        if (linScriptBefore != null) linScriptBefore.Refresh(source, required);
        if (linScriptAfter != null) linScriptAfter.Refresh(source, required);
    }
    /// <summary>
    /// Relays a script update to the parent by raising OnParameterChanged.
    /// </summary>
    private async Task OnScriptUpdated() {
        await OnParameterChanged.InvokeAsync();
    }
    protected override void OnParametersSet() {
        base.OnParametersSet();
        this.Refresh();
    }
}
