/*
 * Represents a group of tagged runs that must stay together on one line, optionally drawn inside a
 * shape, and measures that group. The enumerator constructor starts on an opening decorator
 * marker. It reads runs with the same superscript and subscript pairing that TextLine uses,
 * recurses for nested decorator markers, and stops on the closing marker of its own kind. It
 * leaves the shared enumerator on that marker for the caller. ToTaggedTextElements writes the
 * group back out as begin marker, children, end marker, with GetDecorator and the two switches
 * mapping between marker shapes and TextElementDecorator. GetSize wraps each shape's pixel padding
 * around the combined size of the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports {
    /// <summary>
    /// Элемент текстовой строки, не включающий в себя перенос.
    /// Например, дробь или математические знаки.
    /// </summary>
    public class UnbreakableTextElement : TextElement {

        /// <summary>
        /// Отступы для прямоугольника
        /// </summary>
        public static Thickness RectanglePaddingInPixels = new Thickness(4, 2, 4, 1);

        /// <summary>
        /// Отступы для квадратного корня
        /// </summary>
        public static Thickness SquareRootPaddingInPixels = new Thickness(10, 1, 2, 0);

        /// <summary>
        /// Отступы для круга
        /// </summary>
        public static Thickness CirclePaddingInPixels = new Thickness(1, 4, 1, 4);

        /// <summary>
        /// Отступы для дуги
        /// </summary>
        public static Thickness ArcPaddingInPixels = new Thickness(0, 2, 0, 0);

        /// <summary>
        /// Отступы для волнистой линии
        /// </summary>
        public static Thickness RoughnessPaddingInPixels = new Thickness(15, 3, 4, 2);

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="text">Родительский текст</param>
        /// <param name="enumerator">Перечислитель меченных фрагментов элемента</param>
        public UnbreakableTextElement(Text text, ref IEnumerator<TaggedTextElement> enumerator)
            : base(text) {

            if (enumerator == null) {
                throw new ArgumentNullException(nameof(enumerator));
            }

            Elements = new List<TextElement>();

            // The enumerator must already be positioned on the opening decorator marker, because
            // Current is read here before any MoveNext.
            var current = enumerator.Current as TaggedTextDecorator;
            // If Current is not a decorator, the element stays empty with the default Decorator,
            // and Size is never assigned, so it keeps its default value.
            if (current == null) {
                return;
            }

            // GetDecorator throws ArgumentOutOfRangeException for any shape it does not map, so an
            // unknown marker aborts construction here.
            Decorator = GetDecorator(current.Shape);

            // Pending superscript, handled as in TextLine: it is held until the next element shows
            // whether a subscript pairs with it, and it is flushed before any other element so the
            // original order is kept.
            TaggedTextRun indexedTextRun = null;
            while (enumerator.MoveNext()) {
                var element = enumerator.Current;
                if (element == null) {
                    continue;
                }

                var taggedExponent = element as TaggedTextRun;
                if (taggedExponent != null) {
                    if (indexedTextRun != null) {
                        // A superscript followed directly by a subscript becomes one indexed
                        // element carrying both indices.
                        if (taggedExponent.IsSubscript) {
                            Elements.Add(new IndexesTextElement(text, indexedTextRun, taggedExponent));
                            indexedTextRun = null;
                            continue;
                        }

                        // Two superscripts in a row: the first is emitted alone, and the second is
                        // kept pending, so a following subscript can pair with it.
                        if (taggedExponent.IsSuperscript) {
                            Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
                            indexedTextRun = taggedExponent;
                            continue;
                        }

                        // A plain run after a pending superscript first emits that superscript on
                        // its own, then the run.
                        Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
                        Elements.AddTextRun(text, taggedExponent);
                        indexedTextRun = null;
                        continue;
                    }

                    if (taggedExponent.IsSuperscript) {
                        indexedTextRun = taggedExponent;
                        continue;
                    }

                    // A subscript with no pending superscript becomes an indexed element with only
                    // the lower index.
                    if (taggedExponent.IsSubscript) {
                        Elements.Add(new IndexesTextElement(text, null, taggedExponent));
                        continue;
                    }

                    // No continue follows this call, but a run is never a decorator, so the
                    // decorator check below does nothing for it.
                    Elements.AddTextRun(text, taggedExponent);
                }

                var taggedDecorator = element as TaggedTextDecorator;
                if (taggedDecorator != null) {

                    // The pending superscript is flushed before handling the marker, so it stays
                    // ahead of the nested group in Elements.
                    if (indexedTextRun != null) {
                        Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
                        indexedTextRun = null;
                    }

                    // Markers are matched by decorator kind, not by object. A begin marker of the
                    // same kind opens a nested group that consumes up to its own end. Example:
                    // [rectangle begin, a, rectangle begin, b, rectangle end, c, rectangle end]
                    // yields a, a nested rectangle holding b, then c.
                    if (Decorator == GetDecorator(taggedDecorator.Shape)) {
                        if (taggedDecorator.IsBegin) {
                            Elements.Add(new UnbreakableTextElement(text, ref enumerator));
                        } else {
                            // The closing marker ends this group. The enumerator is left on it, so
                            // the caller's next MoveNext moves past it.
                            Size = GetSize();
                            return;
                        }
                    } else {
                        // A marker of another kind, whether begin or end, starts a nested group at
                        // this position, and that group takes its kind from the marker.
                        Elements.Add(new UnbreakableTextElement(text, ref enumerator));
                    }

                }
            }

            // Reached when the input runs out without a closing marker: the group ends at the end
            // of the list, after its pending superscript is flushed.
            if (indexedTextRun != null) {
                Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
            }

            Size = GetSize();
        }

        /// <summary>
        /// Конструктор копирования
        /// </summary>
        /// <param name="text">Родительский текст</param>
        /// <param name="element">Копируемый текстовый элемент</param>
        public UnbreakableTextElement(Text text, UnbreakableTextElement element) : base(text) {

            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            // Children are rebuilt against the new parent text; only the four handled element
            // types are copied, and Decorator is carried over unchanged.
            Elements = new List<TextElement>(element.Elements.Count);
            Decorator = element.Decorator;
            foreach (var item in element.Elements) {
                var indexedElement = item as IndexesTextElement;
                if (indexedElement != null) {
                    Elements.Add(new IndexesTextElement(text, indexedElement));
                    continue;
                }

                var unbreakableElement = item as UnbreakableTextElement;
                if (unbreakableElement != null) {
                    Elements.Add(new UnbreakableTextElement(text, unbreakableElement));
                    continue;
                }

                var runElement = item as RunTextElement;
                if (runElement != null) {
                    Elements.Add(new RunTextElement(text, runElement));
                    continue;
                }

                var tabElement = item as TabTextElement;
                if (tabElement != null) {
                    Elements.Add(new TabTextElement(text, tabElement));
                }
            }

            // Size is recomputed rather than copied, because the minimum height and the shape
            // sizes depend on the new text's basic height.
            Size = GetSize();
        }

        /// <summary>
        /// Размер
        /// </summary>
        public override Size Size { get; }

        /// <summary>
        /// Элементы
        /// </summary>
        public List<TextElement> Elements { get; }

        /// <summary>
        /// Декоратор
        /// </summary>
        public TextElementDecorator Decorator { get; }

        /// <summary>
        /// Метод, формирующий текстовые фрагменты
        /// </summary>
        public override List<TaggedTextElement> ToTaggedTextElements() {
            var result = new List<TaggedTextElement>();

            // Writes the opening marker. None maps back to the Unbreakable shape, the inverse of
            // GetDecorator, so parsing this output again yields the same decorator. A Decorator
            // value outside these cases gets no marker.
            switch (Decorator) {
                case TextElementDecorator.Rectangle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Rectangle,
                        IsBegin = true
                    });
                    break;
                case TextElementDecorator.Circle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Circle,
                        IsBegin = true
                    });
                    break;
                case TextElementDecorator.SquareRoot:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.SquareRoot,
                        IsBegin = true
                    });
                    break;
                case TextElementDecorator.Arc:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Arc,
                        IsBegin = true
                    });
                    break;
                case TextElementDecorator.Roughness:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Roughness,
                        IsBegin = true
                    });
                    break;
                case TextElementDecorator.LeftTriangleRectangle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.LeftTriangleRectangle,
                        IsBegin = true
                    });
                    break;
                case TextElementDecorator.RightTriangleRectangle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.RightTriangleRectangle,
                        IsBegin = true
                    });
                    break;
                case TextElementDecorator.None:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Unbreakable,
                        IsBegin = true
                    });
                    break;
            }

            // Children may themselves be unbreakable elements, which emit their own nested markers
            // between these.
            foreach (var item in Elements) {
                result.AddRange(item.ToTaggedTextElements());
            }

            // Writes the closing marker of the same shape with IsBegin false, which is what ends
            // the group when the enumerator constructor reads it back.
            switch (Decorator) {
                case TextElementDecorator.Rectangle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Rectangle,
                        IsBegin = false
                    });
                    break;
                case TextElementDecorator.Circle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Circle,
                        IsBegin = false
                    });
                    break;
                case TextElementDecorator.SquareRoot:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.SquareRoot,
                        IsBegin = false
                    });
                    break;
                case TextElementDecorator.Arc:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Arc,
                        IsBegin = false
                    });
                    break;
                case TextElementDecorator.Roughness:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Roughness,
                        IsBegin = false
                    });
                    break;
                case TextElementDecorator.LeftTriangleRectangle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.LeftTriangleRectangle,
                        IsBegin = false
                    });
                    break;
                case TextElementDecorator.RightTriangleRectangle:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.RightTriangleRectangle,
                        IsBegin = false
                    });
                    break;
                case TextElementDecorator.None:
                    result.Add(new TaggedTextDecorator {
                        Shape = TaggedTextDecoratorShape.Unbreakable,
                        IsBegin = false
                    });
                    break;
            }

            return result;
        }

        /// <summary>
        /// Метод расчёта декоратора
        /// </summary>
        /// <param name="shape">Декорируемый элемент</param>
        private static TextElementDecorator GetDecorator(TaggedTextDecoratorShape shape) {

            // Maps each marker shape one to one; Unbreakable means a group that keeps its content
            // together without drawing a shape.
            switch (shape) {
                case TaggedTextDecoratorShape.Rectangle:
                    return TextElementDecorator.Rectangle;
                case TaggedTextDecoratorShape.Circle:
                    return TextElementDecorator.Circle;
                case TaggedTextDecoratorShape.SquareRoot:
                    return TextElementDecorator.SquareRoot;
                case TaggedTextDecoratorShape.Arc:
                    return TextElementDecorator.Arc;
                case TaggedTextDecoratorShape.Roughness:
                    return TextElementDecorator.Roughness;
                case TaggedTextDecoratorShape.LeftTriangleRectangle:
                    return TextElementDecorator.LeftTriangleRectangle;
                case TaggedTextDecoratorShape.RightTriangleRectangle:
                    return TextElementDecorator.RightTriangleRectangle;
                case TaggedTextDecoratorShape.Unbreakable:
                    return TextElementDecorator.None;
                default:
                    throw new ArgumentOutOfRangeException(nameof(shape), shape, null);
            }
        }

        /// <summary>
        /// Метод для получения размера
        /// </summary>
        private Size GetSize() {
            // Children's sizes are in millimetres: widths add up and the height is that of the
            // tallest child.
            var size = new Size(0, 0);

            foreach (var element in Elements) {
                var elementSize = element.Size;
                size = new Size(size.Width + elementSize.Width, Math.Max(size.Height, elementSize.Height));
            }

            // Converted to pixels because all the paddings are in pixels. The height is then
            // raised to at least the basic height, so an empty or short group still spans a full
            // line.
            var sizeInPixels = size.MillimetersToPixels(2);
            if (sizeInPixels.Height < Text.GetBasicHeight()) {
                sizeInPixels = new Size(sizeInPixels.Width, Text.GetBasicHeight());
            }

            // Padding stays empty for None and for Circle; Circle changes the size directly
            // instead.
            Thickness padding = Thickness.Empty;
            switch (Decorator) {
                case TextElementDecorator.Rectangle:
                    padding = RectanglePaddingInPixels;
                    sizeInPixels = new Size(sizeInPixels.Width, sizeInPixels.Height);
                    break;
                case TextElementDecorator.Circle:
                    // With the circle paddings, max(1 + 1, 4 + 4) is 8, so a basic height of 20 px
                    // gives a diameter of (20 + 8) / 2 = 14 px.
                    var diameter = (Text.GetBasicHeight() + Math.Max(CirclePaddingInPixels.Left + CirclePaddingInPixels.Right, CirclePaddingInPixels.Top + CirclePaddingInPixels.Bottom)) / 2;
                    // Content whose height is at least its width plus 2 px gets a square of two
                    // diameters, 28×28 px in the example above. Wider content keeps its width plus
                    // 1.2 diameters (16.8 px). The height is always two diameters, whatever the
                    // content height.
                    if (sizeInPixels.Height >= sizeInPixels.Width + CirclePaddingInPixels.Left + CirclePaddingInPixels.Right) {
                        sizeInPixels = new Size(diameter * 2, diameter * 2);
                    } else {
                        sizeInPixels = new Size(sizeInPixels.Width + diameter * 1.2, diameter * 2);
                    }

                    break;
                case TextElementDecorator.SquareRoot:
                    padding = SquareRootPaddingInPixels;
                    sizeInPixels = new Size(sizeInPixels.Width, sizeInPixels.Height);
                    break;
                case TextElementDecorator.Roughness:
                    padding = RoughnessPaddingInPixels;
                    sizeInPixels = new Size(sizeInPixels.Width, sizeInPixels.Height);
                    break;
                case TextElementDecorator.Arc:
                    padding = ArcPaddingInPixels;
                    // Keeps the height at least the basic height before the 2 px top padding is
                    // added.
                    var temp = Text.GetBasicHeight() / 4;
                    if (sizeInPixels.Height / 4 < temp) {
                        sizeInPixels = new Size(sizeInPixels.Width, temp * 4);
                    }

                    break;
                case TextElementDecorator.LeftTriangleRectangle:
                    padding = RectanglePaddingInPixels;
                    // The left padding grows by half of the padded height. Example: a content
                    // height of 20 px gives 20 + 2 + 1 = 23, so the left padding becomes 4 + 11.5
                    // = 15.5 px.
                    var sizeY = sizeInPixels.Height + RectanglePaddingInPixels.Top + RectanglePaddingInPixels.Bottom;
                    padding = new Thickness(padding.Left + sizeY / 2.0, padding.Top, padding.Right, padding.Bottom);
                    break;
                case TextElementDecorator.RightTriangleRectangle:
                    padding = RectanglePaddingInPixels;
                    // Same as the left variant, but the extra half of the padded height goes on
                    // the right side.
                    var sizeYRight = sizeInPixels.Height + RectanglePaddingInPixels.Top + RectanglePaddingInPixels.Bottom;
                    padding = new Thickness(padding.Left, padding.Top, padding.Right + sizeYRight / 2.0, padding.Bottom);
                    break;
            }

            // Adds padding on both sides, then converts back to millimetres to match the other
            // elements. Example: a rectangle around 30×20 px content becomes 38×23 px.
            sizeInPixels = new Size(sizeInPixels.Width + padding.Left + padding.Right, sizeInPixels.Height + padding.Top + padding.Bottom);
            return sizeInPixels.PixelsToMillimeters();
        }
    }
}
