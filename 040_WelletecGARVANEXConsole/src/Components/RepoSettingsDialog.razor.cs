/*
 * Builds a repository settings dialog in code instead of Razor markup. The outer MudDialog's
 * content is an EditForm whose model is the dialog itself. Inside is a card holding a
 * data-annotations validator and one type-specific settings editor, followed by an error-coloured
 * validation summary. The editor is chosen from the settings held in RepoContext, and that same
 * context object is handed to it as its Source, so the editor works on the dialog's data.
 */
using Welletec.GARVANEX.Console.Components.RepoSettingsComponents;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    // ── Диалог управления репозиториями ──
    public class RepoSettingsDialog : ComponentPlus
    {
        [CascadingParameter]
        MudBlazor.IMudDialogInstance MudDialog { get; set; }
        [Parameter]
        public RepositorySettingsBuf RepoContext { get; set; } = null;
        [Inject]
        private IJSRuntime js { get; set; } = null;
        [Inject]
        private RepositoryManager manager { get; set; } = null;
        [Inject]
        private IDialogService DialogService { get; set; } = null;
        [Inject]
        private NavigationManager navigation { get; set; } = null;

        /// <summary>
        /// Passes an empty string and false to the inherited Refresh.
        /// </summary>
        private void Submit()
        {
            Refresh("", false);
        }

        /// <summary>
        /// Sequence numbers run from 0 to 39 across all the render methods and are fixed per call
        /// site, so Blazor's diffing can match frames between renders; a new frame needs a number
        /// not already taken.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "Class", "pa-0");
            builder.AddAttribute(2, "DialogContent", (RenderFragment)RenderForm);
            builder.CloseComponent();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(3);
            builder.AddAttribute(4, "Model", (object)this);
            builder.AddAttribute(5, "class", "form-horizontal");
            // The EditContext argument is ignored, and the same body fragment is returned for
            // every context.
            builder.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormBody));
            builder.CloseComponent();
        }

        private void RenderFormBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(7);
            builder.AddAttribute(8, "Style", "width:100%");
            builder.AddAttribute(9, "Class", "pb-0");
            builder.AddAttribute(10, "Elevation", 0);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderCardContent);
            builder.CloseComponent();
            // The whitespace markup takes sequence 31 because 12 to 30 belong to the card content
            // and the editors rendered inside it.
            builder.AddMarkupContent(31, "\n\n\t\t\t\t\t");
            builder.OpenComponent<MudItem>(32);
            builder.AddAttribute(33, "xs", 12);
            builder.AddAttribute(34, "Class", "pt-0");
            builder.AddAttribute(35, "ChildContent", (RenderFragment)RenderValidationSummary);
            builder.CloseComponent();
        }

        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCardContent>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
            {
                // This validator checks data annotations on the form model, which is this dialog
                // component.
                content.OpenComponent<DataAnnotationsValidator>(14);
                content.CloseComponent();
                content.AddMarkupContent(15, "\n\t\t\t\t\t\t\t");
                content.OpenComponent<MudItem>(16);
                content.AddAttribute(17, "xs", 12);
                content.AddAttribute(18, "Class", "d-flex mud-width-full");
                content.AddAttribute(19, "id", "repositoryTableDetailsItem");
                content.AddAttribute(20, "ChildContent", (RenderFragment)RenderRepoEditor);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// RepoContext and its repoSettings must be set before rendering. An editor is added only
        /// when the Repotype value and the runtime class of the settings agree. If they disagree,
        /// for example a LINUX_DEB_REPOSITORY type on an RPM settings object, the item renders
        /// empty.
        /// </summary>
        private void RenderRepoEditor(RenderTreeBuilder builder)
        {
            var settings = RepoContext.repoSettings;

            if (settings.Repotype == REPO_TYPE.LINUX_DEB_REPOSITORY && settings is LinuxDebRepositorySettings)
                AddEditor<LinDebianRepoSettings>(builder, 21);

            if (settings.Repotype == REPO_TYPE.LINUX_RPM_REPOSITORY && settings is LinuxRpmRepositorySettings)
                AddEditor<LinRpmRepoSettings>(builder, 23);

            if (settings.Repotype == REPO_TYPE.WIN_REPO_FOLDER && settings is WinRepositoryFolderSettings)
                AddEditor<WinRepoSettings>(builder, 25);

            if (settings.Repotype == REPO_TYPE.WIN_REPO_SERVICE && settings is WinRepositoryWebServiceSettings)
                AddEditor<WebRepoServiceSettings>(builder, 27);

            if (settings.Repotype == REPO_TYPE.CONSOLE_API && settings is ConsoleFileRepositorySettings)
                AddEditor<ConsoleFileRepoSettings>(builder, 29);
        }

        /// <summary>
        /// Uses two sequence numbers, one for the component and one for its Source attribute. That
        /// is why the callers pass 21, 23, 25, 27 and 29: the editor started at 29 uses 29 and 30,
        /// just below the 31 used next in RenderFormBody.
        /// </summary>
        private void AddEditor<TEditor>(RenderTreeBuilder builder, int sequence) where TEditor : IComponent
        {
            builder.OpenComponent<TEditor>(sequence);
            builder.AddAttribute(sequence + 1, "Source", RepoContext);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the ValidationSummary in MudText so the messages take the theme's error colour.
        /// </summary>
        private void RenderValidationSummary(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(36);
            builder.AddAttribute(37, "Color", Color.Error);
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(text =>
            {
                text.OpenComponent<ValidationSummary>(39);
                text.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
