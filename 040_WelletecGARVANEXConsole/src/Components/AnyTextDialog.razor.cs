/*
 * Renders a MudBlazor dialog that asks for a single line of text, labelled by Caption, and hands
 * it back to whoever opened the dialog. BuildRenderTree gives the dialog two fragments. The
 * content fragment puts a text field, two validators and a validation summary inside an EditForm
 * whose model is the component itself. The actions fragment adds a submit button labelled by
 * ButtonText and a cancel button. Typing writes straight into AnyText, and Submit either closes
 * the dialog with that text as an Ok result or sends error messages through the captured
 * CustomValidation into the summary.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;


namespace Welletec.GARVANEX.Console.Components
{
    public class AnyTextDialog : ComponentPlus
    {

        /// <summary>
        /// Set by the reference capture in RenderDialogContent during the first render and null
        /// before that; while it is null, Submit's null-conditional calls neither clear nor show
        /// errors.
        /// </summary>
        private CustomValidation? validation;

        /// <summary>
        /// The render tree is built by hand, so each sequence number must stay fixed for its place
        /// in the source so Blazor's diff can match frames between renders; the numbers stay
        /// distinct across the three methods.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderDialogContent);
            builder.AddAttribute(37, "DialogActions", (RenderFragment)RenderDialogActions);
            builder.CloseComponent();
        }

        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(2);
            // Because the component is the form model, errors are keyed by this instance's
            // property names, such as nameof(AnyText), and the validators and summary below read
            // them from the form's EditContext.
            builder.AddComponentParameter(3, "Model", (object)this);
            builder.AddComponentParameter(4, "class", "form-horizontal");
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<MudGrid>(6);
                formBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudCard>(8);
                    gridBuilder.AddComponentParameter(9, "Class", "pb-0");
                    gridBuilder.AddComponentParameter(10, "Elevation", 0);
                    gridBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(cardBuilder =>
                    {
                        cardBuilder.OpenComponent<MudCardContent>(12);
                        cardBuilder.AddComponentParameter(13, "Align", "Align.Right");
                        cardBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(contentBuilder =>
                        {
                            contentBuilder.OpenComponent<DataAnnotationsValidator>(15);
                            contentBuilder.CloseComponent();

                            contentBuilder.OpenComponent<CustomValidation>(17);
                            contentBuilder.AddComponentReferenceCapture(18, value => validation = (CustomValidation)value);
                            contentBuilder.CloseComponent();

                            contentBuilder.OpenComponent<MudTextField<string>>(20);
                            contentBuilder.AddComponentParameter(21, "Label", Caption);
                            contentBuilder.AddComponentParameter(22, "Style", "width:300px;");
                            contentBuilder.AddComponentParameter(23, "Value", AnyText);
                            // Value plus ValueChanged act as a manual two-way binding: each edit
                            // is stored in AnyText, then the base class Refresh is called with
                            // false, and the next render feeds the new value back through Value.
                            contentBuilder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                            {
                                AnyText = value;
                                Refresh("", false);
                            }));
                            contentBuilder.AddComponentParameter(25, "placeholder", Caption);
                            contentBuilder.CloseComponent();

                            contentBuilder.OpenComponent<MudDivider>(27);
                            contentBuilder.CloseComponent();
                        }));
                        cardBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();

                    gridBuilder.OpenComponent<MudItem>(29);
                    gridBuilder.AddComponentParameter(30, "xs", 12);
                    gridBuilder.AddComponentParameter(31, "Class", "pt-0");
                    gridBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudText>(33);
                        itemBuilder.AddComponentParameter(34, "Color", Color.Error);
                        itemBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            // The summary lists the messages in the form's EditContext, which
                            // include those Submit passes to validation, and shows them in the
                            // error colour set on the surrounding MudText.
                            textBuilder.OpenComponent<ValidationSummary>(36);
                            textBuilder.CloseComponent();
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(38);
            builder.AddComponentParameter(39, "xs", 12);
            builder.AddComponentParameter(40, "Class", "justify-content-evenly d-flex");
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudButton>(42);
                itemBuilder.AddComponentParameter(43, "Variant", Variant.Filled);
                itemBuilder.AddComponentParameter(44, "Color", Color.Info);
                // The button calls Submit directly, so the checks in Submit decide whether the
                // dialog closes, not the EditForm's own submit handling.
                itemBuilder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                itemBuilder.AddComponentParameter(46, "DropShadow", false);
                itemBuilder.AddAttribute(47, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(48, ButtonText);
                }));
                itemBuilder.CloseComponent();

                itemBuilder.OpenComponent<MudButton>(50);
                itemBuilder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                itemBuilder.AddComponentParameter(52, "Variant", Variant.Filled);
                itemBuilder.AddComponentParameter(53, "DropShadow", false);
                itemBuilder.AddAttribute(54, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    // Fixed label for the cancel button, unlike the submit button, whose text
                    // comes from ButtonText.
                    buttonBuilder.AddMarkupContent(55, "Отмена");
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Supplied by the MudBlazor dialog host when the component is shown as a dialog; Submit
        /// and Cancel close the dialog through it.
        /// </summary>
        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; }

        [Parameter]
        public string AnyText { get; set; }
        [Parameter]
        public string Caption { get; set; }

        [Parameter]
        public string ButtonText { get; set; }

        [Parameter]
        public Color Color { get; set; } = Color.Info;

        [Inject]
        private IDialogService DialogService { get; set; } = null!;

        [Inject]
        private NavigationManager navigation { get; set; } = null!;

        /// <summary>
        /// Checks AnyText by hand before closing. For example, null or "" fails as empty, a
        /// 65-character string fails as longer than 64, and a 64-character string passes. Each
        /// failure adds two messages under the key "AnyText": a general invalid-data line and a
        /// line naming Caption.
        /// </summary>
        private void Submit()
        {
            var localTaskResult = "";
            // Clears old messages first, so errors from an earlier failed attempt do not stay on
            // screen.
            validation?.ClearErrors();
            var errors = new Dictionary<string, List<string>>();
            if (string.IsNullOrEmpty(AnyText))
            {
                errors.Add(nameof(AnyText), new List<string>() { "Неверные данные", Caption + " не может быть пустым" });
            }
            else if (AnyText.Length > 64)
            {
                errors.Add(nameof(AnyText), new List<string>() { "Неверные данные", Caption + " не может быть длинее 64 символов" });
            }
            else
            {
                Refresh(localTaskResult);
                // On success the dialog closes with an Ok result carrying AnyText, and the return
                // skips DisplayErrors.
                MudDialog.Close(DialogResult.Ok(AnyText));
                return;
            }

            // Reached only when one of the two checks failed, so errors always holds exactly one
            // entry here.
            validation?.DisplayErrors(errors);
        }

        /// <summary>
        /// Closes with the same Ok result as Submit's success branch, but runs neither the
        /// emptiness check nor the length check.
        /// </summary>
        private void ValidSubmit()
        {
            var localTaskResult = "";
            Refresh(localTaskResult);
            MudDialog.Close(DialogResult.Ok(AnyText));
        }

        /// <summary>
        /// Closes the dialog as cancelled, so the caller receives no text.
        /// </summary>
        private void Cancel() => MudDialog.Cancel();
    }
}
