using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;

namespace Welletec.Avalonia.Controls;

/// <summary>A turning arc shown while work is in progress; it turns only while visible in a window.</summary>
public class BusyIndicator : Control
{
    public static readonly StyledProperty<IBrush> ForegroundProperty =
        TextIcon.ForegroundProperty.AddOwner<BusyIndicator>();

    private readonly DispatcherTimer _Timer;
    private double _Angle;

    public BusyIndicator()
    {
        _Timer = new DispatcherTimer(TimeSpan.FromMilliseconds(50), DispatcherPriority.Render, (_, _) =>
        {
            _Angle = (_Angle + 18) % 360;
            InvalidateVisual();
        });
    }

    public IBrush Foreground { get => GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        _Timer.Start();
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        _Timer.Stop();
        base.OnDetachedFromVisualTree(e);
    }

    public override void Render(DrawingContext context)
    {
        var size = Math.Min(Bounds.Width, Bounds.Height);
        if (size <= 0)
            return;

        var thickness = Math.Max(2d, size / 10);
        var radius = (size - thickness) / 2;
        var center = new Point(Bounds.Width / 2, Bounds.Height / 2);
        var start = _Angle * Math.PI / 180;
        var end = start + Math.PI * 1.5;
        var geometry = new StreamGeometry();
        using (var ctx = geometry.Open())
        {
            ctx.BeginFigure(center + new Vector(Math.Cos(start), Math.Sin(start)) * radius, false);
            ctx.ArcTo(center + new Vector(Math.Cos(end), Math.Sin(end)) * radius, new Size(radius, radius), 0, true, SweepDirection.Clockwise);
            ctx.EndFigure(false);
        }
        context.DrawGeometry(null, new Pen(Foreground ?? Brushes.SteelBlue, thickness, lineCap: PenLineCap.Round), geometry);
    }
}
