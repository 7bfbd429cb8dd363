using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Welletec.Pdf;

/// <summary>
/// A place in the layout tree that takes one piece of content.
/// </summary>
public interface IContainer
{
}

internal enum SpacePlanType
{
    /// <summary>All remaining content fits.</summary>
    FullRender,
    /// <summary>Some content fits; the rest goes to the next page.</summary>
    PartialRender,
    /// <summary>Nothing fits in the given space.</summary>
    Wrap,
}

internal readonly record struct SpacePlan(SpacePlanType Type, float Width, float Height)
{
    internal static SpacePlan Full(float width, float height) => new(SpacePlanType.FullRender, width, height);

    internal static SpacePlan Partial(float width, float height) => new(SpacePlanType.PartialRender, width, height);

    internal static SpacePlan Wrap() => new(SpacePlanType.Wrap, 0, 0);

    internal bool IsWrap => Type == SpacePlanType.Wrap;

    internal SpacePlan Resize(float width, float height) => this with { Width = width, Height = height };
}

/// <summary>
/// Layout node: measures the space its remaining content needs and draws that content. Elements
/// that span pages (columns, tables) keep how far they got between pages.
/// </summary>
internal abstract class Element
{
    internal const float Epsilon = 0.001f;

    internal abstract SpacePlan Measure(Size available);

    internal abstract void Draw(SKCanvas canvas, Size available);

    internal virtual void Reset()
    {
    }

    internal static bool Fits(float size, float available) => size <= available + Epsilon;
}

/// <summary>
/// An element with one child (empty when no content was put in it).
/// </summary>
internal class ContainerElement : Element, IContainer
{
    internal Element Child { get; set; }

    internal override SpacePlan Measure(Size available) => Child?.Measure(available) ?? SpacePlan.Full(0, 0);

    internal override void Draw(SKCanvas canvas, Size available) => Child?.Draw(canvas, available);

    internal override void Reset() => Child?.Reset();
}

internal sealed class Padding(float left, float top, float right, float bottom) : ContainerElement
{
    private Size Inner(Size available) => new(available.Width - left - right, available.Height - top - bottom);

    internal override SpacePlan Measure(Size available)
    {
        var inner = Inner(available);
        if (inner.Width < -Epsilon || inner.Height < -Epsilon)
        {
            return SpacePlan.Wrap();
        }
        var plan = base.Measure(new Size(Math.Max(0, inner.Width), Math.Max(0, inner.Height)));
        return plan.IsWrap ? plan : plan.Resize(Math.Max(0, plan.Width + left + right), Math.Max(0, plan.Height + top + bottom));
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        var inner = Inner(available);
        canvas.Save();
        canvas.Translate(left, top);
        base.Draw(canvas, new Size(Math.Max(0, inner.Width), Math.Max(0, inner.Height)));
        canvas.Restore();
    }
}

/// <summary>
/// Fixed or limited width and height; content that needs more than the limit does not fit.
/// </summary>
internal sealed class Constrained : ContainerElement
{
    internal float? MinWidth, MaxWidth, MinHeight, MaxHeight;

    private Size Inner(Size available) => new(Math.Min(MaxWidth ?? available.Width, available.Width), Math.Min(MaxHeight ?? available.Height, available.Height));

    internal override SpacePlan Measure(Size available)
    {
        if (!Fits(MinWidth ?? 0, available.Width) || !Fits(MinHeight ?? 0, available.Height))
        {
            return SpacePlan.Wrap();
        }
        var plan = base.Measure(Inner(available));
        if (plan.IsWrap)
        {
            return plan;
        }
        var width = Math.Min(Math.Max(plan.Width, MinWidth ?? 0), MaxWidth ?? float.MaxValue);
        var height = Math.Min(Math.Max(plan.Height, MinHeight ?? 0), MaxHeight ?? float.MaxValue);
        return plan.Resize(width, height);
    }

    internal override void Draw(SKCanvas canvas, Size available) => base.Draw(canvas, Inner(available));
}

/// <summary>
/// Places the content at the start, centre or end of the space along each axis given; along an
/// axis without alignment the content gets the whole space.
/// </summary>
internal sealed class Alignment : ContainerElement
{
    internal float? Horizontal, Vertical;

    internal override void Draw(SKCanvas canvas, Size available)
    {
        var plan = base.Measure(available);
        if (plan.IsWrap)
        {
            plan = plan.Resize(available.Width, available.Height);
        }
        var width = Horizontal is null ? available.Width : plan.Width;
        var height = Vertical is null ? available.Height : plan.Height;
        canvas.Save();
        canvas.Translate((available.Width - width) * (Horizontal ?? 0), (available.Height - height) * (Vertical ?? 0));
        base.Draw(canvas, new Size(width, height));
        canvas.Restore();
    }
}

/// <summary>
/// Takes the whole available width and/or height.
/// </summary>
internal sealed class Extend(bool horizontal, bool vertical) : ContainerElement
{
    internal override SpacePlan Measure(Size available)
    {
        var plan = base.Measure(available);
        return plan.IsWrap ? plan : plan.Resize(horizontal && available.Width < Size.Max ? available.Width : plan.Width, vertical && available.Height < Size.Max ? available.Height : plan.Height);
    }
}

/// <summary>
/// Moves the drawing; the layout is not affected.
/// </summary>
internal sealed class Translate(float x, float y) : ContainerElement
{
    internal override void Draw(SKCanvas canvas, Size available)
    {
        canvas.Save();
        canvas.Translate(x, y);
        base.Draw(canvas, available);
        canvas.Restore();
    }
}

/// <summary>
/// Rotates the drawing by any angle (degrees, clockwise) around the top left corner; the layout is not affected.
/// </summary>
internal sealed class Rotate(float degrees) : ContainerElement
{
    internal override void Draw(SKCanvas canvas, Size available)
    {
        canvas.Save();
        canvas.RotateDegrees(degrees);
        base.Draw(canvas, available);
        canvas.Restore();
    }
}

/// <summary>
/// Turns the content by quarter turns (positive: clockwise); width and height trade places for odd turns.
/// </summary>
internal sealed class QuarterRotate(int turns) : ContainerElement
{
    private bool Swaps => turns % 2 != 0;

    private Size Inner(Size available) => Swaps ? new Size(available.Height, available.Width) : available;

    internal override SpacePlan Measure(Size available)
    {
        var plan = base.Measure(Inner(available));
        return Swaps && !plan.IsWrap ? plan.Resize(plan.Height, plan.Width) : plan;
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        var normalized = ((turns % 4) + 4) % 4;
        canvas.Save();
        switch (normalized)
        {
            case 1:
                canvas.Translate(available.Width, 0);
                break;
            case 2:
                canvas.Translate(available.Width, available.Height);
                break;
            case 3:
                canvas.Translate(0, available.Height);
                break;
        }
        canvas.RotateDegrees(normalized * 90);
        base.Draw(canvas, Inner(available));
        canvas.Restore();
    }
}

/// <summary>
/// Scales the content; the content is laid out in the space divided by the factors.
/// </summary>
internal sealed class Scale(float x, float y) : ContainerElement
{
    private Size Inner(Size available) => new(x == 0 ? 0 : available.Width / Math.Abs(x), y == 0 ? 0 : available.Height / Math.Abs(y));

    internal override SpacePlan Measure(Size available)
    {
        var plan = base.Measure(Inner(available));
        return plan.IsWrap ? plan : plan.Resize(plan.Width * Math.Abs(x), plan.Height * Math.Abs(y));
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        if (x == 0 || y == 0)
        {
            return;
        }
        canvas.Save();
        canvas.Scale(x, y);
        base.Draw(canvas, Inner(available));
        canvas.Restore();
    }
}

/// <summary>
/// Shrinks content that does not fit (both axes by one factor) until it fits; content that fits keeps its size.
/// </summary>
internal sealed class ScaleToFit : ContainerElement
{
    private float FindScale(Size available)
    {
        if (!base.Measure(available).IsWrap)
        {
            return 1;
        }
        var natural = base.Measure(new Size(Size.Max, Size.Max));
        float low = 0, high = 1;
        if (!natural.IsWrap && natural.Width > 0 && natural.Height > 0)
        {
            var guess = Math.Min(1, Math.Min(available.Width / natural.Width, available.Height / natural.Height));
            if (guess > 0 && !base.Measure(new Size(available.Width / guess, available.Height / guess)).IsWrap)
            {
                low = guess;
            }
            else
            {
                high = guess;
            }
        }
        for (var i = 0; i < 12 && low < high; i++)
        {
            var middle = (low + high) / 2;
            if (middle > 0 && !base.Measure(new Size(available.Width / middle, available.Height / middle)).IsWrap)
            {
                low = middle;
            }
            else
            {
                high = middle;
            }
        }
        return low;
    }

    internal override SpacePlan Measure(Size available)
    {
        var scale = FindScale(available);
        if (scale <= 0)
        {
            return SpacePlan.Wrap();
        }
        var plan = base.Measure(new Size(available.Width / scale, available.Height / scale));
        return plan.Resize(plan.Width * scale, plan.Height * scale);
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        var scale = FindScale(available);
        if (scale <= 0)
        {
            return;
        }
        canvas.Save();
        canvas.Scale(scale);
        base.Draw(canvas, new Size(available.Width / scale, available.Height / scale));
        canvas.Restore();
    }
}

/// <summary>
/// Content laid out without limits, taking no space and drawn where it starts.
/// </summary>
internal sealed class Unconstrained : ContainerElement
{
    internal override SpacePlan Measure(Size available)
    {
        var plan = base.Measure(new Size(Size.Max, Size.Max));
        return plan.IsWrap ? plan : plan.Resize(0, 0);
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        var plan = base.Measure(new Size(Size.Max, Size.Max));
        base.Draw(canvas, new Size(plan.Width, plan.Height));
    }
}

/// <summary>
/// Lines drawn over the content's edges, centred on them.
/// </summary>
internal sealed class Border(float left, float top, float right, float bottom) : ContainerElement
{
    internal SKColor Color { get; set; } = SKColors.Black;

    internal override void Draw(SKCanvas canvas, Size available)
    {
        base.Draw(canvas, available);
        using var paint = new SKPaint { Color = Color, Style = SKPaintStyle.Fill, IsAntialias = true };
        float w = available.Width, h = available.Height;
        if (top > 0)
        {
            canvas.DrawRect(SKRect.Create(-left / 2, -top / 2, w + (left + right) / 2, top), paint);
        }
        if (bottom > 0)
        {
            canvas.DrawRect(SKRect.Create(-left / 2, h - bottom / 2, w + (left + right) / 2, bottom), paint);
        }
        if (left > 0)
        {
            canvas.DrawRect(SKRect.Create(-left / 2, -top / 2, left, h + (top + bottom) / 2), paint);
        }
        if (right > 0)
        {
            canvas.DrawRect(SKRect.Create(w - right / 2, -top / 2, right, h + (top + bottom) / 2), paint);
        }
    }
}

/// <summary>
/// Drawing on a Skia canvas over the whole available space (clipped to it).
/// </summary>
internal sealed class CanvasElement(Action<SKCanvas, Size> handler) : Element
{
    internal override SpacePlan Measure(Size available) => SpacePlan.Full(available.Width, available.Height);

    internal override void Draw(SKCanvas canvas, Size available)
    {
        canvas.Save();
        canvas.ClipRect(SKRect.Create(available.Width, available.Height));
        handler(canvas, available);
        canvas.Restore();
    }
}

/// <summary>
/// Layers drawn over each other in the order they were added; the primary layer alone gives
/// the size and the page flow, the others are drawn in the same space on every page.
/// </summary>
internal sealed class LayersElement : Element
{
    internal readonly List<(ContainerElement Layer, bool IsPrimary)> Layers = [];

    private Element Primary => Layers.FirstOrDefault(item => item.IsPrimary).Layer;

    internal override SpacePlan Measure(Size available) => Primary?.Measure(available) ?? SpacePlan.Full(0, 0);

    internal override void Draw(SKCanvas canvas, Size available)
    {
        foreach (var (layer, _) in Layers)
        {
            layer.Draw(canvas, available);
        }
    }

    internal override void Reset() => Layers.ForEach(item => item.Layer.Reset());
}

/// <summary>
/// Items stacked top to bottom; an item that does not fit moves to the next page (items are not split
/// unless they can split themselves).
/// </summary>
internal sealed class ColumnElement : Element
{
    internal readonly List<ContainerElement> Items = [];
    private int _Current;

    internal override SpacePlan Measure(Size available)
    {
        float width = 0, height = 0;
        for (var index = _Current; index < Items.Count; index++)
        {
            var plan = Items[index].Measure(new Size(available.Width, available.Height - height));
            if (plan.IsWrap)
            {
                return index == _Current ? plan : SpacePlan.Partial(width, height);
            }
            width = Math.Max(width, plan.Width);
            height += plan.Height;
            if (plan.Type == SpacePlanType.PartialRender)
            {
                return SpacePlan.Partial(width, height);
            }
        }
        return SpacePlan.Full(width, height);
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        float top = 0;
        var first = true;
        while (_Current < Items.Count)
        {
            var item = Items[_Current];
            var plan = item.Measure(new Size(available.Width, available.Height - top));
            if (plan.IsWrap && !first)
            {
                return;
            }
            canvas.Save();
            canvas.Translate(0, top);
            item.Draw(canvas, new Size(available.Width, plan.IsWrap ? available.Height - top : plan.Height));
            canvas.Restore();
            first = false;
            if (plan.Type == SpacePlanType.PartialRender)
            {
                return;
            }
            top += plan.Height;
            _Current++;
        }
    }

    internal override void Reset()
    {
        _Current = 0;
        Items.ForEach(item => item.Reset());
    }
}

/// <summary>
/// Items side by side, each as wide as its content; the row is as tall as the tallest item.
/// </summary>
internal sealed class RowElement : Element
{
    internal readonly List<ContainerElement> Items = [];

    internal override SpacePlan Measure(Size available)
    {
        float width = 0, height = 0;
        var partial = false;
        foreach (var item in Items)
        {
            var plan = item.Measure(new Size(Size.Max, available.Height));
            if (plan.IsWrap)
            {
                return plan;
            }
            width += plan.Width;
            height = Math.Max(height, plan.Height);
            partial |= plan.Type == SpacePlanType.PartialRender;
        }
        if (!Fits(width, available.Width))
        {
            return SpacePlan.Wrap();
        }
        return partial ? SpacePlan.Partial(width, height) : SpacePlan.Full(width, height);
    }

    internal override void Draw(SKCanvas canvas, Size available)
    {
        float left = 0;
        foreach (var item in Items)
        {
            var plan = item.Measure(new Size(Size.Max, available.Height));
            canvas.Save();
            canvas.Translate(left, 0);
            item.Draw(canvas, new Size(plan.Width, available.Height));
            canvas.Restore();
            left += plan.Width;
        }
    }

    internal override void Reset() => Items.ForEach(item => item.Reset());
}

/// <summary>
/// A straight line across the available height (vertical) or width (horizontal).
/// </summary>
internal sealed class LineElement(bool vertical, float thickness) : Element, ILine
{
    internal SKColor Color { get; set; } = SKColors.Black;

    internal override SpacePlan Measure(Size available) => vertical
        ? (Fits(thickness, available.Width) ? SpacePlan.Full(thickness, 0) : SpacePlan.Wrap())
        : (Fits(thickness, available.Height) ? SpacePlan.Full(0, thickness) : SpacePlan.Wrap());

    internal override void Draw(SKCanvas canvas, Size available)
    {
        if (thickness <= 0)
        {
            return;
        }
        using var paint = new SKPaint { Color = Color, Style = SKPaintStyle.Fill, IsAntialias = true };
        canvas.DrawRect(vertical ? SKRect.Create(thickness, available.Height) : SKRect.Create(available.Width, thickness), paint);
    }
}

/// <summary>
/// A filled circle centred on the container's origin; it takes no space.
/// </summary>
internal sealed class CircleElement(float radius) : Element
{
    internal override SpacePlan Measure(Size available) => SpacePlan.Full(0, 0);

    internal override void Draw(SKCanvas canvas, Size available)
    {
        using var paint = new SKPaint { Color = SKColors.Black, Style = SKPaintStyle.Fill, IsAntialias = true };
        canvas.DrawCircle(0, 0, radius, paint);
    }
}

/// <summary>
/// Lines and arcs from a start point, relative to the container's origin: stroked once a stroke
/// thickness is set, filled otherwise. It takes no space.
/// </summary>
internal sealed class PathElement : Element, IPath
{
    internal readonly List<Action<SKPath>> Segments = [];
    internal float X, Y;
    internal Unit? StartUnit;
    internal float? Thickness;
    internal SKColor Color = SKColors.Black;

    internal override SpacePlan Measure(Size available) => SpacePlan.Full(0, 0);

    internal override void Draw(SKCanvas canvas, Size available)
    {
        using var path = new SKPath();
        path.MoveTo(Units.ToPage(X, StartUnit), Units.ToPage(Y, StartUnit));
        Segments.ForEach(segment => segment(path));
        using var paint = new SKPaint
        {
            Color = Color,
            IsAntialias = true,
            Style = Thickness is null ? SKPaintStyle.Fill : SKPaintStyle.Stroke,
            StrokeWidth = Thickness ?? 0,
        };
        canvas.DrawPath(path, paint);
    }
}
