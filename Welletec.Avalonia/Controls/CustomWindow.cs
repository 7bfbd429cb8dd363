using Avalonia;
using Avalonia.Controls;

namespace Welletec.Avalonia.Controls;

/// <summary>
/// Window of the Welletec applications: the theme's window look with a separator of settable height under the title.
/// </summary>
public class CustomWindow : Window
{
    public static readonly StyledProperty<double> TitleSeparatorHeightProperty =
        AvaloniaProperty.Register<CustomWindow, double>(nameof(TitleSeparatorHeight), 1d);

    protected override Type StyleKeyOverride => typeof(Window);

    public double TitleSeparatorHeight
    {
        get => GetValue(TitleSeparatorHeightProperty);
        set => SetValue(TitleSeparatorHeightProperty, value);
    }
}
