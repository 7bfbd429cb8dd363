/*
 * Turns a flat list of tagged text elements into a TextLine by recursive descent. ParseScope reads
 * from a shared cursor: each opening decorator starts a nested scope that consumes elements up to
 * its closing decorator, and that result is wrapped in an UnbreakableTextElement. Runs pass
 * through superscript pairing and tab splitting, and each scope collects its elements in its own
 * TextElementsBuilder, which adds spacing. Source and cursor are instance fields, so an instance
 * can run one Parse at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welletec.Reports
{
    internal sealed class TextLineParser
    {
        /// <summary>
        /// The capturing group makes Regex.Split keep each tab as its own part: "a\tb" splits into
        /// "a", "\t" and "b".
        /// </summary>
        private static readonly Regex _TabSplitter = new("(\t)", RegexOptions.Compiled);

        private readonly Text _Text;
        private List<TaggedTextElement> _Source;
        private int _Position;

        public TextLineParser(Text text)
        {
            _Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public TextLine Parse(List<TaggedTextElement> source)
        {
            _Source = source;
            // Resetting the cursor lets the same parser be used for another line.
            _Position = 0;

            var elements = source.Count > 0
                ? ParseScope()
                : [];

            return new TextLine(_Text, elements);
        }

        private IReadOnlyList<TextElement> ParseScope(TextElementDecorator? closingDecorator = null)
        {
            var builder = new TextElementsBuilder(_Text, closingDecorator);
            TaggedTextRun pendingSuperscript = null;

            while (_Source is not null && _Position < _Source.Count)
            {
                var element = _Source[_Position];
                _Position++;

                switch (element)
                {
                    case null:
                        continue;

                    case TaggedTextRun run:
                        ProcessRun(builder, run, ref pendingSuperscript);
                        break;

                    // Any decorator first flushes a pending superscript so that it stays in the
                    // current scope.
                    case TaggedTextDecorator { Shape: var tag, IsBegin: var isBegin }:
                        FlushPendingSuperscript(builder, ref pendingSuperscript);
                        var tagType = UnbreakableTextElement.GetDecorator(tag);

                        // Only an end tag of this scope's own decorator closes it; any other
                        // decorator, begin or end, opens a nested scope.
                        if (tagType == closingDecorator && !isBegin)
                        {
                            return builder.Elements;
                        }

                        var unbreakable = ParseScope(tagType);
                        builder.Add(new UnbreakableTextElement(_Text, tagType, unbreakable));

                        break;
                }
            }

            // Reached when the source runs out, including for a scope with no closing tag; a
            // leftover superscript is added on its own.
            FlushPendingSuperscript(builder, ref pendingSuperscript);

            return builder.Elements;
        }

        // Обрабатывает очередной run тегированного текста.
        //
        // Superscript откладывается в pendingSuperscript до следующего элемента:
        // - если после superscript сразу идёт subscript — оба блока попадают в один IndexesTextElement
        //   как {upper, lower};
        // - если после superscript идёт обычный run — superscript добавляется отдельно, а затем run;
        // - если после superscript идет еще один superscript - первый superscript добавляется отдельно,
        //   а второй superscript сохраняется в pendingSuperscript.
        private void ProcessRun(
            TextElementsBuilder builder,
            TaggedTextRun run,
            ref TaggedTextRun pendingSuperscript)
        {
            if (pendingSuperscript is not null)
            {
                if (run.IsSubscript)
                {
                    builder.Add(new IndexesTextElement(_Text, pendingSuperscript, run));
                    pendingSuperscript = null;
                }
                else if (run.IsSuperscript)
                {
                    builder.Add(new IndexesTextElement(_Text, pendingSuperscript, null));
                    pendingSuperscript = run;
                }
                else
                {
                    builder.Add(new IndexesTextElement(_Text, pendingSuperscript, null));
                    AppendRun(builder, run);
                    pendingSuperscript = null;
                }

                return;
            }

            if (run.IsSuperscript)
            {
                pendingSuperscript = run;
            }
            else if (run.IsSubscript)
            {
                // A subscript with no superscript before it becomes an index element with only a
                // lower part.
                builder.Add(new IndexesTextElement(_Text, upper: null, run));
            }
            else
            {
                AppendRun(builder, run);
            }
        }

        private void FlushPendingSuperscript(TextElementsBuilder builder, ref TaggedTextRun pendingSuperscript)
        {
            if (pendingSuperscript is null)
            {
                return;
            }

            builder.Add(new IndexesTextElement(_Text, pendingSuperscript, lower: null));
            pendingSuperscript = null;
        }

        private void AppendRun(TextElementsBuilder builder, TaggedTextRun run)
        {
            if (!run.Text.Contains('\t'))
            {
                builder.Add(new RunTextElement(_Text, run, 0.7));
                return;
            }

            // Each tab-free part becomes a RunTextElement built from sharedRun and that part's
            // text.
            var sharedRun = new RunTextElement(_Text, run, 0.7);
            var parts = _TabSplitter.Split(run.Text);

            foreach (var part in parts)
            {
                // Split yields empty strings around leading, trailing or adjacent tabs, as in
                // "\ta" giving "", "\t", "a"; these are skipped.
                if (string.IsNullOrEmpty(part))
                {
                    continue;
                }

                // A tab receives the summed width of everything already in the builder, inserted
                // paddings included; after elements 5 and 3 wide it gets 8.
                builder.Add(part == "\t"
                    ? new TabTextElement(
                        _Text,
                        builder.Elements.Sum(item => item.Size.Width),
                        run.IsStrikethrough,
                        run.IsUnderline)
                    : new RunTextElement(_Text, sharedRun, part));
            }
        }
    }
}
