using System;
using SkiaSharp;

namespace Welletec.Pdf;

/// <summary>
/// A line added to a container; its colour can be set.
/// </summary>
public interface ILine
{
}

/// <summary>
/// A path added to a container: segments from the start point, then how it is painted.
/// </summary>
public interface IPath
{
}

public class LayersDescriptor
{
    internal LayersDescriptor(LayersElement layers) => Layers = layers;

    internal LayersElement Layers { get; }

    public IContainer Layer() => Add(false);

    /// <summary>
    /// The layer that gives the size of all layers and their flow over pages.
    /// </summary>
    public IContainer PrimaryLayer() => Add(true);

    private IContainer Add(bool isPrimary)
    {
        var layer = new ContainerElement();
        Layers.Layers.Add((layer, isPrimary));
        return layer;
    }
}

public class ColumnDescriptor
{
    internal ColumnDescriptor(ColumnElement column) => Column = column;

    internal ColumnElement Column { get; }

    public IContainer Item()
    {
        var item = new ContainerElement();
        Column.Items.Add(item);
        return item;
    }
}

public class RowDescriptor
{
    internal RowDescriptor(RowElement row) => Row = row;

    internal RowElement Row { get; }

    /// <summary>
    /// An item as wide as its content.
    /// </summary>
    public IContainer AutoItem()
    {
        var item = new ContainerElement();
        Row.Items.Add(item);
        return item;
    }
}

public static class AlignmentExtensions
{
    private static IContainer Align(IContainer container, float? horizontal, float? vertical) =>
        container.Attach(new Alignment { Horizontal = horizontal, Vertical = vertical });

    public static IContainer AlignLeft(this IContainer container) => Align(container, 0, null);

    public static IContainer AlignCenter(this IContainer container) => Align(container, 0.5f, null);

    public static IContainer AlignRight(this IContainer container) => Align(container, 1, null);

    public static IContainer AlignTop(this IContainer container) => Align(container, null, 0);

    public static IContainer AlignMiddle(this IContainer container) => Align(container, null, 0.5f);

    public static IContainer AlignBottom(this IContainer container) => Align(container, null, 1);
}

public static class ExtendExtensions
{
    public static IContainer ExtendHorizontal(this IContainer container) => container.Attach(new Extend(true, false));

    public static IContainer ExtendVertical(this IContainer container) => container.Attach(new Extend(false, true));
}

/// <summary>
/// Layout of the content put in a container. Lengths without a unit are in the page's unit.
/// </summary>
public static class ContainerExtensions
{
    /// <summary>
    /// Puts an element in a container and returns it.
    /// </summary>
    internal static T Attach<T>(this IContainer container, T element) where T : Element
    {
        ((ContainerElement)container).Child = element;
        return element;
    }

    public static IContainer Element(this IContainer container, Func<IContainer, IContainer> handler) => handler(container);

    public static IContainer PaddingLeft(this IContainer container, float value, Unit? unit = null) => container.Attach(new Padding(Units.ToPage(value, unit), 0, 0, 0));

    public static IContainer PaddingTop(this IContainer container, float value, Unit? unit = null) => container.Attach(new Padding(0, Units.ToPage(value, unit), 0, 0));

    public static IContainer PaddingRight(this IContainer container, float value, Unit? unit = null) => container.Attach(new Padding(0, 0, Units.ToPage(value, unit), 0));

    public static IContainer PaddingBottom(this IContainer container, float value, Unit? unit = null) => container.Attach(new Padding(0, 0, 0, Units.ToPage(value, unit)));

    public static IContainer Width(this IContainer container, float value, Unit? unit = null)
    {
        var width = Units.ToPage(value, unit);
        return container.Attach(new Constrained { MinWidth = width, MaxWidth = width });
    }

    public static IContainer Height(this IContainer container, float value, Unit? unit = null)
    {
        var height = Units.ToPage(value, unit);
        return container.Attach(new Constrained { MinHeight = height, MaxHeight = height });
    }

    public static IContainer TranslateX(this IContainer container, float value) => container.Attach(new Translate(value, 0));

    public static IContainer TranslateY(this IContainer container, float value) => container.Attach(new Translate(0, value));

    /// <summary>
    /// Rotates the drawing clockwise around the top left corner; the layout keeps the unrotated space.
    /// </summary>
    public static IContainer Rotate(this IContainer container, float degrees) => container.Attach(new Rotate(degrees));

    /// <summary>
    /// Turns the content a quarter turn counter-clockwise; width and height trade places.
    /// </summary>
    public static IContainer RotateLeft(this IContainer container) => container.Attach(new QuarterRotate(-1));

    /// <summary>
    /// Turns the content a quarter turn clockwise; width and height trade places.
    /// </summary>
    public static IContainer RotateRight(this IContainer container) => container.Attach(new QuarterRotate(1));

    public static IContainer Scale(this IContainer container, float factor) => container.Attach(new Scale(factor, factor));

    public static IContainer ScaleHorizontal(this IContainer container, float factor) => container.Attach(new Scale(factor, 1));

    public static IContainer ScaleVertical(this IContainer container, float factor) => container.Attach(new Scale(1, factor));

    /// <summary>
    /// Shrinks the content until it fits the space; content that fits is not enlarged.
    /// </summary>
    public static IContainer ScaleToFit(this IContainer container) => container.Attach(new ScaleToFit());

    /// <summary>
    /// The content is laid out without limits, takes no space and may draw outside the container.
    /// </summary>
    public static IContainer Unconstrained(this IContainer container) => container.Attach(new Unconstrained());

    public static IContainer BorderLeft(this IContainer container, float value) => container.Attach(new Border(value, 0, 0, 0));

    public static IContainer BorderTop(this IContainer container, float value) => container.Attach(new Border(0, value, 0, 0));

    public static IContainer BorderRight(this IContainer container, float value) => container.Attach(new Border(0, 0, value, 0));

    public static IContainer BorderBottom(this IContainer container, float value) => container.Attach(new Border(0, 0, 0, value));

    public static void Layers(this IContainer container, Action<LayersDescriptor> handler) => handler(new LayersDescriptor(container.Attach(new LayersElement())));

    /// <summary>
    /// Items stacked top to bottom; items that do not fit go to the next page.
    /// </summary>
    public static void Column(this IContainer container, Action<ColumnDescriptor> handler) => handler(new ColumnDescriptor(container.Attach(new ColumnElement())));

    public static void Row(this IContainer container, Action<RowDescriptor> handler) => handler(new RowDescriptor(container.Attach(new RowElement())));

    /// <summary>
    /// Draws on the canvas over the whole available space; the handler gets that space's size in page units.
    /// </summary>
    public static void Canvas(this IContainer container, Action<SKCanvas, Size> handler) => container.Attach(new CanvasElement(handler));

    public static TextSpanDescriptor Text(this IContainer container, string text) => new(container.Attach(new TextLineElement(text)));

    public static ILine LineVertical(this IContainer container, float thickness) => container.Attach(new LineElement(true, thickness));

    public static ILine LineHorizontal(this IContainer container, float thickness) => container.Attach(new LineElement(false, thickness));

    public static ILine LineColor(this ILine line, string color)
    {
        ((LineElement)line).Color = SKColor.Parse(color);
        return line;
    }

    /// <summary>
    /// A filled circle centred on the container's top left corner.
    /// </summary>
    public static void Circle(this IContainer container, float radius) => container.Attach(new CircleElement(radius));

    public static IPath Path(this IContainer container, float x = 0, float y = 0, Unit? unit = null) => container.Attach(new PathElement { X = x, Y = y, StartUnit = unit });

    public static IPath LineTo(this IPath path, float x, float y, Unit? unit = null)
    {
        ((PathElement)path).Segments.Add(skPath => skPath.LineTo(Units.ToPage(x, unit), Units.ToPage(y, unit)));
        return path;
    }

    /// <summary>
    /// An elliptical arc (radii rx, ry) to the point, the small arc, drawn clockwise.
    /// </summary>
    public static IPath ArcTo(this IPath path, float x, float y, float rx, float ry, Unit? unit = null)
    {
        ((PathElement)path).Segments.Add(skPath => skPath.ArcTo(new SKPoint(Units.ToPage(rx, unit), Units.ToPage(ry, unit)), 0, SKPathArcSize.Small, SKPathDirection.Clockwise, new SKPoint(Units.ToPage(x, unit), Units.ToPage(y, unit))));
        return path;
    }

    /// <summary>
    /// Strokes the path with this thickness instead of filling it.
    /// </summary>
    public static IPath StrokeThickness(this IPath path, float thickness)
    {
        ((PathElement)path).Thickness = thickness;
        return path;
    }

    public static IPath Color(this IPath path, string color)
    {
        ((PathElement)path).Color = SKColor.Parse(color);
        return path;
    }
}
