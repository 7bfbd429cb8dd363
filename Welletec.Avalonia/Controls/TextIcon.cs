using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Welletec.Avalonia.Controls;

/// <summary>Holds the inherited icon brush that icon controls draw with.</summary>
public class TextIcon
{
    public static readonly AttachedProperty<IBrush> ForegroundProperty =
        AvaloniaProperty.RegisterAttached<TextIcon, Control, IBrush>("Foreground", inherits: true);

    public static IBrush GetForeground(Control control) => control.GetValue(ForegroundProperty);

    public static void SetForeground(Control control, IBrush value) => control.SetValue(ForegroundProperty, value);
}
