/*
 * Renders two collapsible script panels by hand in BuildRenderTree: one for a script run before
 * the operation named by scriptLabel and one for a script run after it. Each panel hosts a
 * WindowsScript child that is fed selData.ScriptBefore or ScriptAfter and the matching winParam
 * script parameter. References to both children are captured during rendering so that Refresh can
 * pass down to them. Changes reported by either child are forwarded to the parent through
 * OnParameterChanged.
 */
using System;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public class WindowsScripts : ComponentPlus, IDisposable
    {
        [Parameter] public LauncherData selData { get; set; }
        [Parameter] public WinCommandParameter winParam { get; set; }
        [Parameter] public bool? ScriptReadOnly { get; set; } 
        [Parameter] public bool? RepoVisible { get; set; } 
        [Parameter] public EventCallback OnParameterChanged { get; set; }
        [Inject] private NavigationManager? navigator { get; set; } = default!;
        [Inject] private IDialogService? DialogService { get; set; } = default!;
        [Inject] private WinRepositoryService winRepoSrv { get; set; } = default!;

        [Parameter] public string scriptLabel { get; set; } = "";
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so these stay null until a render
        /// happens with both winParam and selData set; Refresh uses null-conditional calls for that
        /// reason.
        /// </summary>
        private WindowsScript winScriptBefore;
        private WindowsScript winScriptAfter;

        public override void Refresh(string source = "", bool required = false)
        {
            // While Overwhelmed is set, only a required refresh gets through; otherwise this
            // returns early and the child scripts are skipped too.
            if (Overwhelmed && !required)
                return;

            base.Refresh(source, required);
            // Children are refreshed after this component, with the same source and required flag.
            winScriptBefore?.Refresh(source, required);
            winScriptAfter?.Refresh(source, required);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Runs on every parameter update from the parent, using the default non-required
            // refresh, so it is skipped while Overwhelmed.
            Refresh();
        }


        private string OpenScript(string path)
        {
            // Both slash kinds become '|', so the whole path fits in one URL segment, e.g.
            // "logs\run/a.txt" gives BaseUri + "api/logfile/logs|run|a.txt".
            string fixedpath = path.Replace("\\", "|").Replace("/", "|");
            return $"{navigator.BaseUri}api/logfile/{fixedpath}";
        }

        private async Task OnScriptUpdated()
        {
            // Raised with no payload; the parent only learns that one of the scripts changed.
            await OnParameterChanged.InvokeAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed constants that Blazor's diffing matches by source
            // position; any new frame needs its own unique number rather than a computed one.
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
            {
                // Without both parameters the outer item renders empty, and no child references
                // are captured.
                if (winParam != null && selData != null)
                {
                    content.OpenComponent<MudItem>(2);
                    content.AddComponentParameter(3, "Class", "mb-1");
                    content.AddAttribute(4, "ChildContent", (RenderFragment)(beforeItem =>
                    {
                        beforeItem.OpenComponent<ScriptExpansivePanel>(5);
                        // The label text wraps scriptLabel in quotes; the after panel builds its
                        // label the same way.
                        beforeItem.AddComponentParameter(6, "scriptLabel", "Скрипт, исполняемый перед \"" + scriptLabel + "\"");
                        beforeItem.AddComponentParameter(7, "script", winParam.BeforeScriptParameter);
                        beforeItem.AddAttribute(8, "scriptContent", (RenderFragment)(beforePanel =>
                        {
                            beforePanel.OpenComponent<WindowsScript>(9);
                            beforePanel.AddComponentParameter(10, "selData", selData.ScriptBefore);
                            beforePanel.AddComponentParameter(11, "componentDesc", "Скрипт, исполняемый перед");
                            beforePanel.AddComponentParameter(12, "before", (bool?)true);
                            beforePanel.AddComponentParameter(13, "script", winParam.BeforeScriptParameter);
                            beforePanel.AddComponentParameter(14, "scriptReadonly", ScriptReadOnly);
                            // Creating the callback with this as receiver makes this component
                            // re-render after the child reports a change, as well as notifying the
                            // parent.
                            beforePanel.AddComponentParameter(15, "OnParameterChanged", EventCallback.Factory.Create(this, OnScriptUpdated));
                            // Keeps the child instance so Refresh can reach it; it is re-assigned
                            // on each render that creates or keeps the child.
                            beforePanel.AddComponentReferenceCapture(16, reference => winScriptBefore = (WindowsScript)reference);
                            beforePanel.CloseComponent();
                        }));
                        beforeItem.CloseComponent();
                    }));
                    content.CloseComponent();

                    content.OpenComponent<MudItem>(17);
                    content.AddAttribute(18, "ChildContent", (RenderFragment)(afterItem =>
                    {
                        afterItem.OpenComponent<ScriptExpansivePanel>(19);
                        afterItem.AddComponentParameter(20, "scriptLabel", "Скрипт, исполняемый после \"" + scriptLabel + "\"");
                        afterItem.AddComponentParameter(21, "script", winParam.AfterScriptParameter);
                        afterItem.AddAttribute(22, "scriptContent", (RenderFragment)(afterPanel =>
                        {
                            afterPanel.OpenComponent<WindowsScript>(23);
                            // Mirrors the before panel but uses ScriptAfter, AfterScriptParameter
                            // and before set to false.
                            afterPanel.AddComponentParameter(24, "selData", selData.ScriptAfter);
                            afterPanel.AddComponentParameter(25, "componentDesc", "Скрипт, исполняемый после");
                            afterPanel.AddComponentParameter(26, "before", (bool?)false);
                            afterPanel.AddComponentParameter(27, "script", winParam.AfterScriptParameter);
                            afterPanel.AddComponentParameter(28, "scriptReadonly", ScriptReadOnly);
                            afterPanel.AddComponentParameter(29, "OnParameterChanged", EventCallback.Factory.Create(this, OnScriptUpdated));
                            afterPanel.AddComponentReferenceCapture(30, reference => winScriptAfter = (WindowsScript)reference);
                            afterPanel.CloseComponent();
                        }));
                        afterItem.CloseComponent();
                    }));
                    content.CloseComponent();
                }
            }));
            // Closes the outer MudItem opened with sequence 0.
            builder.CloseComponent();
        }
    }
}
