/*
 * Wraps a MudBlazor text field in a relatively positioned div and overlays two controls at its
 * right edge: an icon button, and a clear button that shows only while there is text. The
 * component keeps its own copy of the text in Textick, seeded once from the Text parameter at
 * initialization. Typing or clearing updates that copy first and then reports the new value
 * through TextChanged, so a parent can bind Text two-way. A click on the main icon is passed on
 * only when there is text, and clearing also raises OnClearClick after TextChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public class ClearableTextField : ComponentBase
    {
        [Parameter]
        public string Text { get; set; } = string.Empty;

        [Parameter]
        public EventCallback<string> TextChanged { get; set; }

        [Parameter]
        public string Label { get; set; } = string.Empty;

        [Parameter]
        public Variant Variant { get; set; } = Variant.Outlined;

        [Parameter]
        public Margin Margin { get; set; } = Margin.Dense;

        [Parameter]
        public string Class { get; set; } = string.Empty;

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public bool ReadOnly { get; set; }

        [Parameter]
        public bool Error { get; set; }

        [Parameter]
        public string ErrorText { get; set; } = string.Empty;

        [Parameter]
        public string Placeholder { get; set; } = string.Empty;

        [Parameter]
        public int MaxLength { get; set; } = 100;

        [Parameter]
        public bool AutoFocus { get; set; }

        [Parameter]
        public bool Immediate { get; set; }

        [Parameter]
        public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }

        [Parameter]
        public string MainIcon { get; set; } = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        [Parameter]
        public Color MainIconColor { get; set; } = Color.Default;

        [Parameter]
		public EventCallback<bool> OnMainIconClick { get; set; }

        [Parameter]
        public EventCallback OnClearClick { get; set; }

        /// <summary>
        /// Working copy of the text that sets both the field's value and whether the clear button
        /// renders; Text is copied into it only in OnInitializedAsync.
        /// </summary>
        private string Textick { get; set; } = string.Empty;

        private const string ClearIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match frames across renders; the
        /// clear button keeps 26 to 29 even on renders where it is skipped.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "position: relative; width: 100%;");

            builder.OpenComponent<MudTextField<string>>(2);
            builder.AddComponentParameter(3, "Value", Textick);
            // Edits go through OnTextChanged rather than straight to TextChanged, so Textick stays
            // in step with what is typed before the parent hears of it.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, OnTextChanged));
            builder.AddComponentParameter(5, "Label", Label);
            builder.AddComponentParameter(6, "Variant", Variant);
            builder.AddComponentParameter(7, "Margin", Margin);
            builder.AddComponentParameter(8, "Class", "custom-textfield-with-icons " + Class);
            builder.AddComponentParameter(9, "Disabled", Disabled);
            builder.AddComponentParameter(10, "ReadOnly", ReadOnly);
            builder.AddComponentParameter(11, "Error", Error);
            builder.AddComponentParameter(12, "ErrorText", ErrorText);
            builder.AddComponentParameter(13, "Placeholder", Placeholder);
            builder.AddComponentParameter(14, "MaxLength", MaxLength);
            builder.AddComponentParameter(15, "AutoFocus", AutoFocus);
            builder.AddComponentParameter(16, "Immediate", true);
            builder.AddComponentParameter(17, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
            builder.CloseComponent();

            builder.AddMarkupContent(18, "\n\n    ");

            builder.OpenElement(19, "div");
            // Placed at the right and centred vertically over the field; the 70px right padding
            // that the style block adds to the input keeps typed text from running under these
            // buttons.
            builder.AddAttribute(20, "style", "position: absolute; right: 8px; top: 50%; transform: translateY(-50%); display: flex; gap: 4px; pointer-events: auto; z-index: 1;");

            builder.OpenComponent<MudIconButton>(21);
            builder.AddComponentParameter(22, "Icon", MainIcon);
            builder.AddComponentParameter(23, "Color", MainIconColor);
            builder.AddComponentParameter(24, "Size", Size.Small);
            builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, MainIconClick));
            builder.CloseComponent();

            // Rendered only while Textick is non-empty; once ClearText sets it to empty, the
            // rerender that follows the click removes the button.
            if (!string.IsNullOrEmpty(Textick))
            {
                builder.OpenComponent<MudIconButton>(26);
                builder.AddComponentParameter(27, "Icon", ClearIcon);
                builder.AddComponentParameter(28, "Size", Size.Small);
                builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearText));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(30, "\n\n");
            builder.AddMarkupContent(31, "<style>\n    .custom-textfield-with-icons input {\n    padding-right: 70px !important;\n    }\n</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            Textick = Text;
        }

        private async Task ClearText()
        {
            // Textick is cleared first so TextChanged receives the empty string; OnClearClick is
            // raised only after the parent has been given that value.
            Textick = string.Empty;

            await TextChanged.InvokeAsync(Textick);

            if (OnClearClick.HasDelegate)
            {
				await OnClearClick.InvokeAsync();
			}
        }

		private async Task MainIconClick()
		{
			// With empty text the click does nothing; otherwise subscribers always receive true as
			// the argument.
			if (!string.IsNullOrEmpty(Textick))
			{
				if (OnMainIconClick.HasDelegate)
				{
					await OnMainIconClick.InvokeAsync(true);
				}
			}
		}

		private async Task OnTextChanged(string e)
        {
            Textick = e;
            // Forces a rerender so the clear button appears on the first typed character and
            // disappears when the field is emptied by hand.
            StateHasChanged();

            if (TextChanged.HasDelegate)
            {
                await TextChanged.InvokeAsync(e);
            }
        }
    }
}
