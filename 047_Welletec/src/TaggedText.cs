/*
 * Converts between a tagged markup string (tags like <!bold>…</bold>, <!font name>, <!color
 * value>, decorator tags and <$name$> references) and a flat list of elements: formatted runs,
 * links and decorator begin/end markers. Parse finds the tags with _TagsRegex and tracks the
 * active formatting in local stacks and flags. It cuts the text between tags into runs, and
 * SplitByReferences then splits those runs around references. ToString walks the list the other
 * way, comparing each run with the previous one so that only changed attributes produce close and
 * open tags; ToString("S") drops all markup. The element classes at the end hold the data: a Text
 * that is never null, run formatting, and decorator shape and side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace Welletec
{
    /// <summary>
    /// Представление форматированного текста с поддержкой тегов.
    /// </summary>
    public class TaggedText
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public TaggedText()
        {
            // Elements is get-only, so every constructor must assign it; an instance with no
            // elements renders as an empty string in both ToString forms.
            Elements = new List<TaggedTextElement>();
        }

        public TaggedText(IEnumerable<TaggedTextElement> elements)
        {
            // A null sequence gives an empty text instead of throwing.
            if (elements != null)
            {
                // Copies the sequence into a new list, so later changes to the caller's collection
                // do not change this text.
                Elements = new List<TaggedTextElement>(elements);
            }
            else
            {
                Elements = new List<TaggedTextElement>();
            }
        }

        /// <summary>
        /// Список элементов, из которых состоит текст
        /// </summary>
        public List<TaggedTextElement> Elements { get; }

        /// <summary>
        /// Разобрать строку в форматированный текст с тегами
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static TaggedText Parse(string text)
        {
            // Null and empty input both give a text with no elements.
            if (string.IsNullOrEmpty(text))
            {
                return new TaggedText();
            }

            // The "<!space/>" form has "/" before ">", so _TagsRegex would not match it; it
            // becomes a literal non-breaking space inside run text, and ToString writes that
            // character back as is, not as the tag.
            text = text.Replace("<!space/>", '\u00A0'.ToString());

            var list = new List<TaggedTextElement>();
            // In each match, group 1 is "!" for an opening tag or "/" for a closing one, group 2
            // is the tag name with any argument, group 3 is the font argument and group 4 is the
            // color argument.
            var matches = _TagsRegex.Matches(text);
            if (matches.Count == 0)
            {
                // Without tags the whole string is one run with default formatting, still split
                // around references.
                var run = new TaggedTextRun { Text = text };
                list.AddRange(SplitByReferences(run));
            }
            else
            {
                // Each stack is seeded with a base entry (empty family, 0, 0) that closing tags
                // never pop, so Peek always has a value even when closing tags outnumber opening
                // ones.
                var font = new Stack<string>();
                var size = new Stack<int>();
                var color = new Stack<int>();
                // These flags are plain booleans, not stacks: in "<!bold>a<!bold>b</bold>c" the
                // single </bold> switches bold off, so "c" is not bold.
                var isUnderline = false;
                var isStrikethrough = false;
                var isSubscript = false;
                var isSuperscript = false;
                var isBold = false;
                var isItalic = false;
                // Set by at most one branch per match, and consumed and reset after the branch
                // chain.
                TaggedTextDecorator decorator = null;
                font.Push(string.Empty);
                size.Push(0);
                color.Push(0);
                // Text before the first tag gets only the base stack values, with every flag off.
                if (matches[0].Index != 0)
                {
                    var run = new TaggedTextRun
                    {
                        FontFamily = font.Peek(),
                        FontSize = size.Peek(),
                        ForegroundColor = color.Peek(),
                        Text = text.Substring(0, matches[0].Index)
                    };
                    list.AddRange(SplitByReferences(run));
                }

                // True when the previous tag was followed directly by another tag or by the end of
                // the string, with no text in between.
                var wasUntagged = false;
                for (int i = 0; i < matches.Count; i++)
                {
                    var match = matches[i];
                    // Branches test the name by prefix in order. Tags that the regex accepts but
                    // no branch names, such as space or accuracy, are removed from the text and
                    // change nothing.
                    if (match.Groups[2].Value.StartsWith("font"))
                    {
                        // A bare "<!font>" matches with an empty group 3 and pushes an empty
                        // family, so the text after it is written back without a font tag.
                        if (match.Groups[1].Value == "!")
                        {
                            font.Push(match.Groups[3].Value);
                        }
                        else
                        {
                            // The Count check keeps the base entry, so an unmatched closing tag is
                            // ignored.
                            if (font.Count > 1)
                            {
                                font.Pop();
                            }
                        }
                    }
                    else if (match.Groups[2].Value.StartsWith("color"))
                    {
                        if (match.Groups[1].Value == "!")
                        {
                            // Group 4 holds everything after "color " up to the first ">".
                            var colorString = match.Groups[4].Value;
                            if (!string.IsNullOrEmpty(colorString))
                            {
                                // System.Drawing's ColorConverter accepts color names and hex
                                // forms such as "#AARRGGBB"; any value it rejects falls back to 0.
                                var colorConverter = new ColorConverter();
                                if (colorConverter.CanConvertFrom(typeof(string)) && colorConverter.IsValid(colorString))
                                {
                                    var value = colorConverter.ConvertFromString(colorString);
                                    if (value is Color col)
                                    {
                                        // Stored as a packed ARGB int. 0 doubles as "no color", so
                                        // a color whose ARGB value is 0 is indistinguishable from
                                        // none.
                                        color.Push(col.ToArgb());
                                    }
                                    else//default color if it is impossible convert from invalid string value
                                    {
                                        color.Push(0); 
                                    }
                                }
                                else//default color if is not valid color string
                                {
                                    color.Push(0);
                                }
                            }
                            else//default color if even color tag empty
                            {
                                color.Push(0);
                            }
                        }
                        else
                        {
                            // Same guard as for fonts: the base color 0 is never popped.
                            if (color.Count > 1)
                            {
                                color.Pop();
                            }
                        }
                    }
                    else if (match.Groups[2].Value.StartsWith("bold"))
                    {
                        // A closing tag clears the flag regardless of how many opening tags came
                        // before it.
                        isBold = match.Groups[1].Value == "!";
                    }
                    else if (match.Groups[2].Value.StartsWith("italic"))
                    {
                        isItalic = match.Groups[1].Value == "!";
                    }
                    else if (match.Groups[2].Value.StartsWith("noitalic"))
                    {
                        // The inverse of italic: "<!noitalic>" turns italics off and "</noitalic>"
                        // turns them on.
                        isItalic = match.Groups[1].Value != "!";
                    }
                    else if (match.Groups[2].Value.StartsWith("underline"))
                    {
                        isUnderline = match.Groups[1].Value == "!";
                    }
                    else if (match.Groups[2].Value.StartsWith("lower") || match.Groups[2].Value.StartsWith("ldeflection"))
                    {
                        // "lower" and "ldeflection" are two spellings of the same flag, just as
                        // "upper" and "udeflection" are below.
                        isSubscript = match.Groups[1].Value == "!";
                    }
                    else if (match.Groups[2].Value.StartsWith("upper") || match.Groups[2].Value.StartsWith("udeflection"))
                    {
                        isSuperscript = match.Groups[1].Value == "!";
                    }
                    else if (match.Groups[2].Value.StartsWith("strikethrough"))
                    {
                        isStrikethrough = match.Groups[1].Value == "!";
                    }
                    else if (match.Groups[2].Value.StartsWith("token"))
                    {
                        // Opening and closing decorator tags both become elements; IsBegin records
                        // which side this one is.
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.Circle,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }
                    else if (match.Groups[2].Value.StartsWith("sqrt"))
                    {
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.SquareRoot,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }
                    else if (match.Groups[2].Value.StartsWith("rect"))
                    {
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.Rectangle,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }
                    else if (match.Groups[2].Value.StartsWith("ltrect"))
                    {
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.LeftTriangleRectangle,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }
                    else if (match.Groups[2].Value.StartsWith("rtrect"))
                    {
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.RightTriangleRectangle,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }
                    else if (match.Groups[2].Value.StartsWith("arc"))
                    {
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.Arc,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }
                    else if (match.Groups[2].Value.StartsWith("rough"))
                    {
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.Roughness,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }
                    else if (match.Groups[2].Value.StartsWith("unbreakable"))
                    {
                        decorator = new TaggedTextDecorator
                                        {
                                            Shape = TaggedTextDecoratorShape.Unbreakable,
                                            IsBegin = match.Groups[1].Value == "!"
                                        };
                    }

                    // Decorators enter the list at their position in the text, between the run
                    // before them and the run after them.
                    if (decorator != null)
                    {
                        // The empty run carries the formatting set by the tags just before this
                        // begin tag. For "<!bold><!rect>x</rect></bold>" it makes ToString write
                        // "<!bold><!rect>x</bold></rect>"; without it the bold tag would come
                        // after "<!rect>".
                        if (wasUntagged && decorator.IsBegin)
                        {
                            var run = new TaggedTextRun
                            {
                                FontFamily = font.Peek(),
                                FontSize = size.Peek(),
                                ForegroundColor = color.Peek(),
                                IsUnderline = isUnderline,
                                IsStrikethrough = isStrikethrough,
                                IsSubscript = isSubscript,
                                IsSuperscript = isSuperscript,
                                IsBold = isBold,
                                IsItalic = isItalic,
                                Text = string.Empty
                            };
                            list.Add(run);
                        }

                        list.Add(decorator);
                        decorator = null;
                    }

                    // Example: in "<!bold>ab</bold>" the first match is at 0 with length 7 and the
                    // next at 9, so currentPos is 7, count is 2 and the bold run gets "ab".
                    var currentPos = match.Index + match.Length;
                    var nextPos = i == matches.Count - 1 ? text.Length : matches[i + 1].Index;
                    var count = nextPos - currentPos;
                    // Adjacent tags, or a tag at the very end, produce no run; the flag tells the
                    // next begin decorator to insert an empty run instead.
                    if (count == 0)
                    {
                        wasUntagged = true;
                        continue;
                    }
                    
                    var substr = text.Substring(currentPos, count);
                    var newRun = new TaggedTextRun
                                     {
                                         FontFamily = font.Peek(),
                                         FontSize = size.Peek(),
                                         ForegroundColor = color.Peek(),
                                         IsUnderline = isUnderline,
                                         IsStrikethrough = isStrikethrough,
                                         IsSubscript = isSubscript,
                                         IsSuperscript = isSuperscript,
                                         IsBold = isBold,
                                         IsItalic = isItalic,
                                         Text = substr
                                     };
                    // Text separated this tag from the next one, so a following begin decorator
                    // needs no empty run.
                    wasUntagged = false;
                    list.AddRange(SplitByReferences(newRun));
                }
            }

            return new TaggedText(list);
        }

        /// <summary>
        /// Представление текста в виде строки форматированного текста с тегами
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Without this check an empty list would give the same result through the loop; the
            // early return just skips building.
            if (Elements.Count == 0)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            // Starting from a default run means the first run opens every attribute it has set.
            var prevRun = new TaggedTextRun();
            foreach (var element in Elements)
            {
                // Links are written bare; SplitByReferences puts a default run before each link,
                // and that run already closes any formatting that was active.
                if (element is TaggedTextLink reference)
                {
                    builder.AppendFormat("<${0}$>", reference.Text);
                }
                else if (element is TaggedTextRun run)
                {
                    // Closing tags for attributes that change come first, then opening tags for
                    // newly set attributes, then the text. FontSize is never written.
                    builder.AppendFormat("{0}{1}{2}", string.Join(string.Empty, GetTaggedTextRunCloseTags(prevRun, run)), string.Join(string.Empty, GetTaggedTextRunOpenTags(prevRun, run)), run.Text);
                    prevRun = run;
                }
                else if (element is TaggedTextDecorator decorator)
                {
                    // An end decorator closes all active formatting before its own closing tag,
                    // and the reset run makes the next run reopen whatever it needs.
                    if (decorator.IsBegin == false)
                    {
                        builder.AppendFormat("{0}", string.Join(string.Empty, GetTaggedTextRunCloseTags(prevRun)));
                        prevRun = new TaggedTextRun();
                    }
                    // A shape not listed in the cases writes no tag.
                    switch (decorator.Shape)
                    {
                        case TaggedTextDecoratorShape.Rectangle:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!rect>");
                                }
                                else
                                {
                                    builder.Append("</rect>");
                                }
                                break;
                            }
                        case TaggedTextDecoratorShape.LeftTriangleRectangle:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!ltrect>");
                                }
                                else
                                {
                                    builder.Append("</ltrect>");
                                }
                                break;
                            }
                        case TaggedTextDecoratorShape.RightTriangleRectangle:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!rtrect>");
                                }
                                else
                                {
                                    builder.Append("</rtrect>");
                                }
                                break;
                            }
                        case TaggedTextDecoratorShape.Circle:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!token>");
                                }
                                else
                                {
                                    builder.Append("</token>");
                                }
                                break;
                            }
                        case TaggedTextDecoratorShape.SquareRoot:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!sqrt>");
                                }
                                else
                                {
                                    builder.Append("</sqrt>");
                                }
                                break;
                            }
                        case TaggedTextDecoratorShape.Arc:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!arc>");
                                }
                                else
                                {
                                    builder.Append("</arc>");
                                }
                                break;
                            }
                        case TaggedTextDecoratorShape.Roughness:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!rough>");
                                }
                                else
                                {
                                    builder.Append("</rough>");
                                }
                                break;
                            }
                        case TaggedTextDecoratorShape.Unbreakable:
                            {
                                if (decorator.IsBegin)
                                {
                                    builder.Append("<!unbreakable>");
                                }
                                else
                                {
                                    builder.Append("</unbreakable>");
                                }
                                break;
                            }
                    }
                }
            }
            // Closes whatever the last run left open, so the output ends with no open formatting
            // tags.
            builder.AppendFormat("{0}", string.Join(string.Empty, GetTaggedTextRunCloseTags(prevRun)));
        
            return builder.ToString();
        }

        /// <summary>
        /// Представление текста в виде строки форматированного текста с тегами с учетом формата
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public string ToString(string format)
        {
            // Only "S" selects the plain form; null, empty and any other format give the tagged
            // form.
            if (string.IsNullOrEmpty(format))
            {
                return ToString();
            }

            if (format == "S")
            {
                return ToSimpleString();
            }

            return ToString();
        }

        /// <summary>
        /// Получить набор открывающихся тегов для составления строки
        /// </summary>
        /// <param name="currentRun"></param>
        /// <param name="nextRun"></param>
        /// <returns></returns>
        private static IEnumerable<string> GetTaggedTextRunOpenTags(TaggedTextRun currentRun, TaggedTextRun nextRun)
        {
            // Emits tags only for attributes that are set in nextRun and differ from currentRun;
            // attributes that turn off are handled by the close-tag method.
            if (nextRun.FontFamily != currentRun.FontFamily && !string.IsNullOrWhiteSpace(nextRun.FontFamily))
            {
                yield return "<!font " + nextRun.FontFamily + ">";
            }

            if ((nextRun.ForegroundColor != currentRun.ForegroundColor) && nextRun.ForegroundColor != 0)
            {
                // X8 prints the ARGB int as eight hex digits: red, ARGB -65536, becomes "<!color
                // #FFFF0000>".
                yield return $"<!color #{nextRun.ForegroundColor:X8}>";
            }

            if (nextRun.IsBold != currentRun.IsBold && nextRun.IsBold)
            {
                yield return "<!bold>";
            }

            if (nextRun.IsItalic != currentRun.IsItalic && nextRun.IsItalic)
            {
                yield return "<!italic>";
            }

            if (nextRun.IsStrikethrough != currentRun.IsStrikethrough && nextRun.IsStrikethrough)
            {
                yield return "<!strikethrough>";
            }

            if (nextRun.IsSubscript != currentRun.IsSubscript && nextRun.IsSubscript)
            {
                yield return "<!lower>";
            }

            if (nextRun.IsSuperscript != currentRun.IsSuperscript && nextRun.IsSuperscript)
            {
                yield return "<!upper>";
            }

            if (nextRun.IsUnderline != currentRun.IsUnderline && nextRun.IsUnderline)
            {
                yield return "<!underline>";
            }
        }

        /// <summary>
        /// Получить набор закрывающихся тегов для составления строки
        /// </summary>
        /// <param name="currentRun"></param>
        /// <param name="nextRun"></param>
        /// <returns></returns>
        private static IEnumerable<string> GetTaggedTextRunCloseTags(TaggedTextRun currentRun, TaggedTextRun nextRun)
        {
            // Mirrors the open-tag method: an attribute that is set in currentRun and changes or
            // turns off gets a closing tag. A font changing from A to B yields "</font>" here and
            // "<!font B>" from the opener.
            if (nextRun.FontFamily != currentRun.FontFamily && !string.IsNullOrWhiteSpace(currentRun.FontFamily))
            {
                yield return "</font>";
            }

            if (nextRun.ForegroundColor != currentRun.ForegroundColor && currentRun.ForegroundColor != 0)
            {
                yield return "</color>";
            }

            if (nextRun.IsBold != currentRun.IsBold && !nextRun.IsBold)
            {
                yield return "</bold>";
            }

            if (nextRun.IsItalic != currentRun.IsItalic && !nextRun.IsItalic)
            {
                yield return "</italic>";
            }

            if (nextRun.IsStrikethrough != currentRun.IsStrikethrough && !nextRun.IsStrikethrough)
            {
                yield return "</strikethrough>";
            }

            if (nextRun.IsSubscript != currentRun.IsSubscript && !nextRun.IsSubscript)
            {
                yield return "</lower>";
            }

            if (nextRun.IsSuperscript != currentRun.IsSuperscript && !nextRun.IsSuperscript)
            {
                yield return "</upper>";
            }

            if (nextRun.IsUnderline != currentRun.IsUnderline && !nextRun.IsUnderline)
            {
                yield return "</underline>";
            }
        }

        /// <summary>
        /// Получить набор закрывающихся тегов для составления строки
        /// </summary>
        /// <param name="run"></param>
        /// <returns></returns>
        private static IEnumerable<string> GetTaggedTextRunCloseTags(TaggedTextRun run)
        {
            // Closes every attribute that is set in the run, whatever follows; used at decorator
            // ends and at the end of the string.
            if (!string.IsNullOrWhiteSpace(run.FontFamily))
            {
                yield return "</font>";
            }

            if (run.ForegroundColor != 0)
            {
                yield return "</color>";
            }

            if (run.IsBold)
            {
                yield return "</bold>";
            }

            if (run.IsItalic)
            {
                yield return "</italic>";
            }

            if (run.IsStrikethrough)
            {
                yield return "</strikethrough>";
            }

            if (run.IsSubscript)
            {
                yield return "</lower>";
            }

            if (run.IsSuperscript)
            {
                yield return "</upper>";
            }

            if (run.IsUnderline)
            {
                yield return "</underline>";
            }

        }

        /// <summary>
        /// Разделить текст на составляющие разного формата
        /// </summary>
        /// <param name="run"></param>
        /// <returns></returns>
        private static IEnumerable<TaggedTextElement> SplitByReferences(TaggedTextRun run)
        {
            // Returns the run unchanged when it has no references; otherwise the pieces keep the
            // run's formatting, with links in between.
            var list = new List<TaggedTextElement>();
            var matches = _ReferenceRegex.Matches(run.Text);
            if (matches.Count == 0)
            {
                list.Add(run);
            }
            else
            {
                // Position just after the previous reference, where the next text slice starts.
                var lastIndex = 0;
                for (var i = 0; i < matches.Count; i++)
                {
                    var match = matches[i];
                    // A reference at the start has no text before it, so only the default run and
                    // the link are added.
                    if (match.Index == 0)
                    {
                        // A default run placed before each link makes ToString close all
                        // formatting before writing the link; the text after the link then reopens
                        // it.
                        list.Add(new TaggedTextRun());
                        list.Add(new TaggedTextLink { Text = match.Groups[1].Value });
                    }
                    else
                    {
                        // Example: for "a<$x$>b" the match is at 1 with length 5, so this adds run
                        // "a", a default run and link "x", and lastIndex becomes 6. Adjacent
                        // references give an empty slice here.
                        list.Add(new TaggedTextRun(run) { Text = run.Text.Substring(lastIndex, match.Index - lastIndex) });
                        list.Add(new TaggedTextRun());
                        list.Add(new TaggedTextLink { Text = match.Groups[1].Value });
                    }

                    lastIndex = match.Index + match.Length;
                }

                // Adds the tail after the last reference, "b" in the example; nothing is added
                // when the text ends with a reference.
                if (lastIndex != run.Text.Length)
                {
                    list.Add(new TaggedTextRun(run) { Text = run.Text.Substring(lastIndex, run.Text.Length - lastIndex) });
                }
            }
           return list;
        
        }

        /// <summary>
        /// Получить упрощенное представление текста (удалены все теги)
        /// </summary>
        /// <returns></returns>
        private string ToSimpleString()
        {
            // Runs contribute their text, links become "{name}" and decorators are skipped; run
            // "a" followed by link "x" gives "a{x}".
            if (Elements.Count == 0)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            foreach (var element in Elements)
            {
                if (element is TaggedTextLink reference)
                {
                    // The doubled braces are format escapes and produce literal braces around the
                    // link text.
                    builder.AppendFormat("{{{0}}}", reference.Text);
                }
                else if (element is TaggedTextRun run)
                {
                    builder.Append(run.Text);
                }
            }

            return builder.ToString();
        }
        
        /// <summary>
        /// Group 1 is the text between "&lt;$" and "$&gt;", which becomes the link's Text.
        /// </summary>
        private static readonly Regex _ReferenceRegex = new Regex(@"\<\$((([^$<>])|(\<(?!$))|(\$(?!>))|(\>(?<!$)))+)\$\>",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// For font and color, the alternative with an argument is tried before the bare name, so
        /// "&lt;!font Arial&gt;" fills group 3 and "&lt;!font&gt;" leaves it empty.
        /// </summary>
        private static readonly Regex _TagsRegex = new Regex(@"\<(\!|\/)((?:font (.*?))|(?:color (.*?))|color|font|bold|italic|upper|lower|udeflection|ldeflection|strikethrough|underline|noitalic|space|accuracy|token|sqrt|rect|ltrect|rtrect|arc|rough|unbreakable)\>",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }

    /// <summary>
    /// Базовый класс для содержащих контент элементов форматированного текста
    /// </summary>
    public abstract class TaggedTextContentElement : TaggedTextElement
    {
        /// <summary>
        /// Never null: the constructors and the Text setter all store a string.
        /// </summary>
        private string _Text;

        protected TaggedTextContentElement()
        {
            _Text = string.Empty;
        }

        protected TaggedTextContentElement(TaggedTextContentElement other)
        {
            // Copies only the text; the derived copy constructor copies the formatting.
            _Text = other.Text;
        }

        /// <summary>
        /// Текст
        /// </summary>
        public string Text { get { return _Text; } set { _Text = value ?? string.Empty; } }
    }

    /// <summary>
    /// Форматированный текст с тегами для оформления декоратором
    /// </summary>
    public sealed class TaggedTextDecorator : TaggedTextElement
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public TaggedTextDecorator()
        {
        }

        /// <summary>
        /// Форма декоратора
        /// </summary>
        public TaggedTextDecoratorShape Shape { get; set; }

        /// <summary>
        /// Является ли фрагмент началом форматирования с заданной формой
        /// </summary>
        public bool IsBegin { get; set; }
    }

    /// <summary>
    /// Базовый класс для элементов форматированного текста
    /// </summary>
    public abstract class TaggedTextElement
    {
        protected TaggedTextElement()
        {
        }
    }

    /// <summary>
    /// Форматированный текст с тегами для ссылки (зарезервированные слова, вместо которых потом будут подставлены значения)
    /// </summary>
    public sealed class TaggedTextLink : TaggedTextContentElement
    {
    }

    /// <summary>
    /// Форматированный текст с тегами для замены участка строки
    /// </summary>
    public sealed class TaggedTextRun : TaggedTextContentElement
    {
        /// <summary>
        /// Gives the "no formatting" state that ToString and SplitByReferences compare against:
        /// empty family, size 0, color 0 and all flags off.
        /// </summary>
        public TaggedTextRun()
        {
            FontFamily = string.Empty;
            FontSize = 0;
            ForegroundColor = 0;
            IsBold = false;
            IsItalic = false;
            IsSubscript = false;
            IsSuperscript = false;
            IsUnderline = false;
        }

        /// <summary>
        /// Copies every formatting attribute and, through the base constructor, the text; callers
        /// replace Text with an object initializer.
        /// </summary>
        public TaggedTextRun(TaggedTextRun run)
            : base(run)
        {
            FontFamily = run.FontFamily;
            FontSize = run.FontSize;
            ForegroundColor = run.ForegroundColor;
            IsBold = run.IsBold;
            IsItalic = run.IsItalic;
            IsStrikethrough = run.IsStrikethrough;
            IsSubscript = run.IsSubscript;
            IsSuperscript = run.IsSuperscript;
            IsUnderline = run.IsUnderline;
        }

        /// <summary>
        /// Шрифт фрагмента
        /// </summary>
        public string FontFamily { get; set; }

        /// <summary>
        /// Размер шрифта фрагмента
        /// </summary>
        public double FontSize { get; set; }
        
        /// <summary>
        /// Цвет текста
        /// </summary>
        public int ForegroundColor { get; set; }

        /// <summary>
        /// Является ли фрагмент выделенным жирным
        /// </summary>
        public bool IsBold { get; set; }

        /// <summary>
        /// Является ли фрагмент выделенным курсивом
        /// </summary>
        public bool IsItalic { get; set; }

        /// <summary>
        /// Является ли фрагмент зачеркнутым
        /// </summary>
        public bool IsStrikethrough { get; set; }

        /// <summary>
        /// Является ли фрагмент нижним индексом
        /// </summary>
        public bool IsSubscript { get; set; }

        /// <summary>
        /// Является ли фрагмент верхним индексом
        /// </summary>
        public bool IsSuperscript { get; set; }

        /// <summary>
        /// Является ли фрагмент подчеркнутым
        /// </summary>
        public bool IsUnderline { get; set; }
    }
}
