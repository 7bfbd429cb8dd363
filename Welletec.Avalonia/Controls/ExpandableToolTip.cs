using Avalonia;
using Avalonia.Controls;

namespace Welletec.Avalonia.Controls;

/// <summary>
/// Attached tool tip that is shown only when it has content: an empty text gives no tool tip at all.
/// </summary>
public class ExpandableToolTip
{
    public static readonly AttachedProperty<object> ToolTipProperty =
        AvaloniaProperty.RegisterAttached<ExpandableToolTip, Control, object>("ToolTip");

    static ExpandableToolTip()
    {
        ToolTipProperty.Changed.AddClassHandler<Control>((control, args) =>
        {
            var value = args.NewValue;
            global::Avalonia.Controls.ToolTip.SetTip(control, value is string text && string.IsNullOrEmpty(text) ? null : value);
        });
    }

    public static object GetToolTip(Control control) => control.GetValue(ToolTipProperty);

    public static void SetToolTip(Control control, object value) => control.SetValue(ToolTipProperty, value);
}
