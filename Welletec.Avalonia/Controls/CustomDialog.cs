using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Welletec.Avalonia.Controls;

/// <summary>
/// Attached settings of dialog inputs. ValueRequired marks an input that must be filled: the input gets the
/// ":required" pseudo-class, and an empty one also ":empty", so styles can show it.
/// </summary>
public class CustomDialog
{
    public static readonly AttachedProperty<bool> ValueRequiredProperty =
        AvaloniaProperty.RegisterAttached<CustomDialog, Control, bool>("ValueRequired");

    static CustomDialog()
    {
        ValueRequiredProperty.Changed.AddClassHandler<Control>((control, _) => Update(control));
        TextBox.TextProperty.Changed.AddClassHandler<TextBox>((control, _) => Update(control));
    }

    public static bool GetValueRequired(Control control) => control.GetValue(ValueRequiredProperty);

    public static void SetValueRequired(Control control, bool value) => control.SetValue(ValueRequiredProperty, value);

    /// <summary>True when a required input of <paramref name="control"/> is empty.</summary>
    public static bool IsValueMissing(Control control) =>
        GetValueRequired(control) && control switch
        {
            TextBox textBox => string.IsNullOrEmpty(textBox.Text),
            SelectingItemsControl selector => selector.SelectedItem is null,
            _ => false
        };

    private static void Update(Control control)
    {
        var classes = (IPseudoClasses)control.Classes;
        classes.Set(":required", GetValueRequired(control));
        classes.Set(":empty", IsValueMissing(control));
    }
}
