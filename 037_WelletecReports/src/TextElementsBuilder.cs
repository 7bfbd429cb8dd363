/*
 * Collects the text elements of one line or decorated scope and inserts PaddingTextElement spacers
 * as elements arrive. Each Add ignores empty runs and incoming padding, removes a trailing spacer
 * left by the previous Add, appends the element, then adds spacing between the last two elements
 * and, for italic endings, after the last run. Spacer widths come from font metrics through
 * TextUtils and are converted from pixels to millimeters. Elements is a read-only view over the
 * live list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welletec.Extensions;

namespace Welletec.Reports
{
    internal sealed class TextElementsBuilder
    {
        /// <summary>
        /// Owning text; supplies the fallback font name and is handed to every padding created
        /// here.
        /// </summary>
        private readonly Text _Text;
        private readonly List<TextElement> _Elements;
        /// <summary>
        /// Decorator of the scope being built; a null value, as for a top-level line, still allows
        /// ending padding, while TextElementDecorator.None disables it.
        /// </summary>
        private readonly TextElementDecorator? _Decorator;

        public TextElementsBuilder(Text text, TextElementDecorator? decorator = null)
        {
            _Text = text ?? throw new ArgumentNullException(nameof(text));
            _Decorator = decorator;
            _Elements = new List<TextElement>();
            Elements = new ReadOnlyCollection<TextElement>(_Elements);
        }

        public TextElementsBuilder(TextElementsBuilder source)
        {
            _Text = source._Text;
            _Decorator = source._Decorator;
            // The list is copied, so later Adds on either builder do not affect the other; the
            // elements themselves are shared.
            _Elements = new List<TextElement>(source._Elements);
            Elements = new ReadOnlyCollection<TextElement>(_Elements);
        }

        public IReadOnlyList<TextElement> Elements { get; }

        // Добавляет элемент в список, управляя искусственными отступами:
        // - если перед элементом уже был PaddingTextElement, он удаляется;
        // - если между последним run и новым элементом нужен настоящий padding, добавляет его после последнего run;
        // - если элемент - UnbreakableTextElement с декоратором, добавляет искусственный padding после последнего run.
        public void Add(TextElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // Padding is only ever created by this builder; incoming padding and empty runs are
            // dropped.
            if (element is PaddingTextElement or RunTextElement { Value: "" })
            {
                return;
            }

            // A trailing spacer belonged to the previous last element and is recomputed against
            // the new neighbour. For an italic run, its padding, then a second italic run, the
            // padding is removed and a new one ends up only after the second run.
            if (_Elements.Count > 0 && _Elements[^1] is PaddingTextElement)
            {
                _Elements.RemoveAt(_Elements.Count - 1);
            }

            _Elements.Add(element);

            NormalizePaddingBetweenLastElements();
            NormalizeEnding();
        }

        /// <summary>
        /// Returns the run at an element's right edge, looking through undecorated groups into
        /// their last child; decorated groups and other element kinds give null.
        /// </summary>
        private static RunTextElement GetTrailingRun(TextElement element)
        {
            return element switch
            {
                RunTextElement run => run,
                UnbreakableTextElement { Decorator: TextElementDecorator.None, Elements: { Count: > 0 } } unbreakable
                    => GetTrailingRun(unbreakable.Elements[^1]),
                _ => null
            };
        }

        /// <summary>
        /// Mirror of GetTrailingRun for the left edge, following the first child of undecorated
        /// groups.
        /// </summary>
        private static RunTextElement GetLeadingRun(TextElement element)
        {
            return element switch
            {
                RunTextElement run => run,
                UnbreakableTextElement { Decorator: TextElementDecorator.None, Elements: { Count: > 0 } } unbreakable
                    => GetLeadingRun(unbreakable.Elements[0]),
                _ => null
            };
        }

        /// <summary>
        /// Follows first children through undecorated groups and returns the first decorated group
        /// reached, or null.
        /// </summary>
        private static UnbreakableTextElement GetLeadingUnbreakableWithDecorator(TextElement element)
        {
            return element switch
            {
                UnbreakableTextElement { Decorator: TextElementDecorator.None, Elements: { Count: > 0 } } unbreakable
                    => GetLeadingUnbreakableWithDecorator(unbreakable.Elements[0]),
                UnbreakableTextElement { Decorator: not TextElementDecorator.None } unbreakable => unbreakable,
                _ => null
            };
        }

        // Если последние два элемента - run (prev) и UnbreakableTextElement (curr),
        // то добавляет между ними искусственный padding, если это необходимо.
        private void NormalizePaddingBetweenLastElements()
        {
            if (_Elements.Count < 2)
            {
                return;
            }

            var previousElement = _Elements[^2];
            var currentElement = _Elements[^1];
            var prevRun = GetTrailingRun(previousElement);

            if (prevRun == null)
            {
                return;
            }

            // A decorated group right after a run gets a fixed-width spacer, and the italic check
            // is skipped.
            var currentUnbreakable = GetLeadingUnbreakableWithDecorator(currentElement);
            if (currentUnbreakable != null)
            {
                AddFakePaddingElementAfterRun(prevRun);
                return;
            }

            var currentRun = GetLeadingRun(currentElement);

            // Italic comes from either the run or the whole text. Padding is added only on an
            // italic-to-upright change: italic then upright gets it, italic then italic does not,
            // and a following element with no leading run counts as upright.
            var isPreviousRunItalic = prevRun.IsItalic || prevRun.Text.IsItalic;
            var isCurrentRunItalic = currentRun != null && (currentRun.IsItalic || currentRun.Text.IsItalic);
            var needAssociatedPadding = isPreviousRunItalic && !isCurrentRunItalic;

            if (needAssociatedPadding)
            {
                AddRealPaddingElementAfterRun(prevRun);
            }
        }

        // Если последний элемент - run курсивом, добавляет после него настоящий padding.
        private void NormalizeEnding()
        {
            // Reached for the top-level builder and decorated scopes, but skipped for scopes
            // decorated with None.
            if (_Elements.Count == 0 || _Decorator is TextElementDecorator.None)
            {
                return;
            }

            var lastElement = _Elements[^1];
            if (lastElement is PaddingTextElement)
            {
                return;
            }

            if (lastElement is RunTextElement lastRun && lastRun.Value != string.Empty)
            {
                var isLastRunItalic = lastRun.IsItalic || lastRun.Text.IsItalic;
                if (isLastRunItalic)
                {
                    AddRealPaddingElementAfterRun(lastRun);
                }
            }
        }

        // Добавляет после run настоящий padding: ширина = width правого overhang курсивного текста.
        private void AddRealPaddingElementAfterRun(RunTextElement run)
        {
            // Font name falls back from the run to the owning text, then to
            // Globals.DEFAULT_FONT_NAME.
            var fontName = run.FontName;
            if (string.IsNullOrEmpty(fontName))
            {
                fontName = _Text.FontName;
            }

            if (string.IsNullOrEmpty(fontName))
            {
                fontName = Globals.DEFAULT_FONT_NAME;
            }

            var fontSize = run.GetDisplayFontSize();
            var isBold = run.IsBold || run.Text.IsBold;
            var isItalic = run.IsItalic || run.Text.IsItalic;

            if (!isItalic)
            {
                return;
            }

            var rightOverhang = TextUtils.MeasureItalicRightOverhang(
                run.Value,
                fontName,
                fontSize,
                isBold,
                isItalic);

            // An overhang that is zero within AlmostEquals tolerance adds no padding.
            if (rightOverhang.AlmostEquals(0))
            {
                return;
            }

            var widthMm = Convert.PixelsToMillimeters(rightOverhang);
            var padding = new PaddingTextElement(_Text, widthMm, run.IsStrikethrough, run.IsUnderline);
            // When the run is nested inside a group it is not in this list, IndexOf returns -1 and
            // the padding goes before the last element: [group, current] becomes [group, padding,
            // current].
            var runIndex = _Elements.IndexOf(run);
            _Elements.Insert(runIndex >= 0 ? runIndex + 1 : _Elements.Count - 1, padding);
        }

        // Добавляет после run искусственный padding фиксированной ширины:
        // ширина = (2 * fontSize) / DEFAULT_FONT_SIZE в пикселях.
        // Используется перед UnbreakableTextElement с декоратором.
        private void AddFakePaddingElementAfterRun(RunTextElement run)
        {
            var fontSize = run.GetDisplayFontSize();
            // A run at the default font size gets 2 pixels, one at twice that size 4 pixels.
            var fakePaddingSizeInPixels = (float)(2 * fontSize / Globals.DEFAULT_FONT_SIZE);

            if (fakePaddingSizeInPixels.AlmostEquals(0))
            {
                return;
            }

            var widthMm = Convert.PixelsToMillimeters(fakePaddingSizeInPixels);
            var padding = new PaddingTextElement(_Text, widthMm, run.IsStrikethrough, run.IsUnderline);
            // Same placement rule as in AddRealPaddingElementAfterRun for runs nested inside a
            // group.
            var runIndex = _Elements.IndexOf(run);
            _Elements.Insert(runIndex >= 0 ? runIndex + 1 : _Elements.Count - 1, padding);
        }
    }
}
