using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace Welletec.Avalonia.Controls;

/// <summary>How an icon's size follows its set width or height.</summary>
public enum IconSymmetry
{
    None,
    /// <summary>The height follows the width.</summary>
    Vertical,
    /// <summary>The width follows the height.</summary>
    Horizontal,
    /// <summary>Width and height are the larger of the two.</summary>
    Square
}

/// <summary>Draws an icon geometry (the theme's IconSymbol_* resources) filled with the icon brush.</summary>
public class IconBlock : Control
{
    public static readonly StyledProperty<Geometry> SourceProperty =
        AvaloniaProperty.Register<IconBlock, Geometry>(nameof(Source));

    public static readonly StyledProperty<Stretch> StretchProperty =
        AvaloniaProperty.Register<IconBlock, Stretch>(nameof(Stretch), Stretch.Uniform);

    public static readonly StyledProperty<IconSymmetry> SymmetryProperty =
        AvaloniaProperty.Register<IconBlock, IconSymmetry>(nameof(Symmetry), IconSymmetry.Square);

    public static readonly StyledProperty<IBrush> ForegroundProperty =
        TextIcon.ForegroundProperty.AddOwner<IconBlock>();

    private const double DefaultSize = 16d;

    static IconBlock()
    {
        AffectsRender<IconBlock>(SourceProperty, StretchProperty, ForegroundProperty);
        AffectsMeasure<IconBlock>(SourceProperty, SymmetryProperty);
    }

    public Geometry Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

    public Stretch Stretch { get => GetValue(StretchProperty); set => SetValue(StretchProperty, value); }

    public IconSymmetry Symmetry { get => GetValue(SymmetryProperty); set => SetValue(SymmetryProperty, value); }

    public IBrush Foreground { get => GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }

    protected override Size MeasureOverride(Size availableSize)
    {
        var width = double.IsNaN(Width) ? DefaultSize : Width;
        var height = double.IsNaN(Height) ? DefaultSize : Height;
        return Symmetry switch
        {
            IconSymmetry.Vertical => new Size(width, width),
            IconSymmetry.Horizontal => new Size(height, height),
            IconSymmetry.Square => new Size(Math.Max(width, height), Math.Max(width, height)),
            _ => new Size(width, height)
        };
    }

    public override void Render(DrawingContext context)
    {
        var source = Source;
        if (source is null || Bounds.Width <= 0 || Bounds.Height <= 0)
            return;

        var bounds = source.Bounds;
        var scaleX = bounds.Width > 0 ? Bounds.Width / bounds.Width : 1d;
        var scaleY = bounds.Height > 0 ? Bounds.Height / bounds.Height : 1d;
        switch (Stretch)
        {
            case Stretch.None:
                scaleX = scaleY = 1d;
                break;
            case Stretch.Uniform:
                scaleX = scaleY = Math.Min(scaleX, scaleY);
                break;
            case Stretch.UniformToFill:
                scaleX = scaleY = Math.Max(scaleX, scaleY);
                break;
        }

        var offsetX = (Bounds.Width - bounds.Width * scaleX) / 2 - bounds.X * scaleX;
        var offsetY = (Bounds.Height - bounds.Height * scaleY) / 2 - bounds.Y * scaleY;
        using (context.PushTransform(Matrix.CreateScale(scaleX, scaleY) * Matrix.CreateTranslation(offsetX, offsetY)))
        {
            context.DrawGeometry(Foreground ?? Brushes.Black, null, source);
        }
    }
}
