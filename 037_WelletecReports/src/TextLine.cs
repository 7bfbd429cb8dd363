/*
 * Builds one line of report text out of a flat list of tagged runs, then measures it. The first
 * constructor walks that list with a single enumerator. Plain runs become run elements. A
 * superscript is held back so that a subscript right after it can join it in one indexed element.
 * A decorator marker hands the same enumerator to UnbreakableTextElement, which consumes
 * everything up to its closing marker. The second constructor copies an existing element list onto
 * another parent text. Both constructors finish by computing Size from the elements, and
 * ToTaggedText flattens the elements back into a tagged sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Reports {
    /// <summary>
    /// Строка текста отчёта
    /// </summary>
    public class TextLine {

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="text">Родительский текстовый элемент</param>
        /// <param name="runs">Строчные элементы</param>
        internal TextLine(Text text, List<TaggedTextElement> runs) {

            Text = text ?? throw new ArgumentNullException(nameof(text));
            Elements = new List<TextElement>();

            if (runs != null && runs.Count > 0) {

                // An explicit enumerator is used instead of foreach so it can be passed by ref to
                // UnbreakableTextElement, which advances it through the decorated group. When
                // control returns, the next MoveNext continues after that group's closing marker.
                IEnumerator<TaggedTextElement> enumerator = runs.GetEnumerator();
                try {
                    // Holds a superscript run until the next element shows whether a subscript
                    // pairs with it. It is flushed before anything else is added, so element order
                    // is kept.
                    TaggedTextRun indexedTextRun = null;
                    while (enumerator.MoveNext()) {
                        var element = enumerator.Current;
                        if (element == null) {
                            continue;
                        }

                        if (element is TaggedTextDecorator) {

                            if (indexedTextRun != null) {
                                Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
                                indexedTextRun = null;
                            }

                            // The nested element consumes tags up to its matching end marker, so
                            // this loop never sees them. Example: [a, rectangle begin, b,
                            // rectangle end, c] gives run a, one unbreakable element holding b,
                            // then run c.
                            Elements.Add(new UnbreakableTextElement(text, ref enumerator));
                            continue;
                        }

                        // Tagged elements that are neither decorators nor runs fall through both
                        // checks and are skipped.
                        if (element is TaggedTextRun taggedExponent) {

                            if (indexedTextRun != null) {
                                // A superscript followed directly by a subscript becomes one
                                // indexed element carrying both indices.
                                if (taggedExponent.IsSubscript) {
                                    Elements.Add(new IndexesTextElement(text, indexedTextRun, taggedExponent));
                                    indexedTextRun = null;
                                } else if (taggedExponent.IsSuperscript) {
                                    Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
                                    indexedTextRun = taggedExponent;
                                } else {
                                    Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
                                    Elements.AddTextRun(text, taggedExponent);
                                    indexedTextRun = null;
                                }
                            } else {
                                if (taggedExponent.IsSuperscript) {
                                    indexedTextRun = taggedExponent;
                                } else if (taggedExponent.IsSubscript) {
                                    // A subscript with no pending superscript forms an indexed
                                    // element that has only the lower index.
                                    Elements.Add(new IndexesTextElement(text, null, taggedExponent));
                                } else {
                                    Elements.AddTextRun(text, taggedExponent);
                                }
                            }
                        }
                    }


                    // Flushes a superscript that was the last element of the list.
                    if (indexedTextRun != null) {
                        Elements.Add(new IndexesTextElement(text, indexedTextRun, null));
                    }
                } finally {
                    enumerator.Dispose();
                }
            }

            // Computed once, after Elements is filled, so later changes to the Elements list do
            // not update Size.
            Size = GetSize();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="text">Родительский текстовый элемент</param>
        /// <param name="elements">Строчные элементы</param>
        internal TextLine(Text text, List<TextElement> elements) {
            Text = text ?? throw new ArgumentNullException(nameof(text));
            Elements = new List<TextElement>();

            // Each element is rebuilt against the new parent text. Items of types other than the
            // four checked below are not copied.
            foreach (var item in elements) {
                var indexesElement = item as IndexesTextElement;
                if (indexesElement != null) {
                    Elements.Add(new IndexesTextElement(text, indexesElement));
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

            Size = GetSize();
        }

        /// <summary>
        /// Родительский текстовый элемент
        /// </summary>
        public Text Text { get; }

        /// <summary>
        /// Строчные элементы
        /// </summary>
        public List<TextElement> Elements { get; }

        /// <summary>
        /// Размер
        /// </summary>
        public Size Size { get; }

        /// <summary>
        /// Метод формирующий текстовый элемент для чтения
        /// </summary>
        public TaggedText ToTaggedText() {
            // Concatenates the tags emitted by each element, in element order; unbreakable
            // elements wrap their tags in begin and end markers.
            var taggedText = new TaggedText();

            foreach (var item in Elements) {
                taggedText.Elements.AddRange(item.ToTaggedTextElements());
            }

            return taggedText;
        }

        /// <summary>
        /// Метод для получения размера
        /// </summary>
        private Size GetSize() {
            // Width starts at 0 and height at the parent's basic height converted from pixels to
            // millimetres, so an empty line still has one basic line height. Example: with a basic
            // height worth 5 mm and elements of 3×4 mm and 5×6 mm, the line is 8×6 mm.
            var size = new Size(0, Text.GetBasicHeight().PixelsToMillimeters());

            foreach (var elementSize in Elements.Select(element => element.Size)) {
                size = new Size(size.Width + elementSize.Width, Math.Max(size.Height, elementSize.Height));
            }

            return size;
        }
    }
}
