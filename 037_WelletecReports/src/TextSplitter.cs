using System.Text.RegularExpressions;

namespace Welletec.Reports;

/// <summary>
/// Splits text into lines and lines into pieces that fit a width. A run is broken only between
/// words (a word keeps its trailing spaces); a word wider than the whole width goes alone.
/// </summary>
internal static class TextSplitter
{
	private static readonly Regex _Words = new Regex(@"\S+\s*|\s+", RegexOptions.Compiled);

	/// <summary>Parses tagged text and cuts it at line breaks, one element list a line.</summary>
	public static IEnumerable<List<TaggedTextElement>> SplitByTaggedLines(string value)
	{
		var lines = new List<List<TaggedTextElement>> { new List<TaggedTextElement>() };
		foreach (var element in TaggedText.Parse(value).Elements)
		{
			if (element is TaggedTextRun run && run.Text != null && run.Text.IndexOfAny(new[] { '\r', '\n' }) >= 0)
			{
				var parts = run.Text.Replace("\r\n", "\n").Split('\n');
				for (int i = 0; i < parts.Length; i++)
				{
					if (i > 0)
						lines.Add(new List<TaggedTextElement>());
					if (parts[i].Length > 0)
						lines[^1].Add(new TaggedTextRun(run) { Text = parts[i] });
				}
			}
			else
			{
				lines[^1].Add(element);
			}
		}
		return lines;
	}

	/// <summary>Wraps a line into lines no wider than <paramref name="width"/>.</summary>
	public static IEnumerable<TextLine> SplitByLines(TextLine line, double width)
	{
		var elements = new TextLine(line.Text, line.Elements).Elements;
		while (elements.Count != 0)
			yield return new TextLine(line.Text, Separate(elements, width));
	}

	/// <summary>
	/// Takes off the front of <paramref name="elements"/> what fits in <paramref name="width"/> and
	/// returns it; the rest stays in the list. At least one word is taken.
	/// </summary>
	public static List<TextElement> Separate(List<TextElement> elements, double width)
	{
		var result = new List<TextElement>();
		double used = 0;
		while (elements.Count != 0)
		{
			var element = elements[0];
			if (used + element.Size.Width <= width)
			{
				result.Add(element);
				elements.RemoveAt(0);
				used += element.Size.Width;
				continue;
			}

			if (element is RunTextElement run)
			{
				var words = _Words.Matches(run.Value ?? string.Empty).Select(match => match.Value).ToList();
				int count = 0;
				for (int i = 1; i < words.Count; i++)
				{
					var head = string.Concat(words.Take(i)).TrimEnd();
					if (used + new RunTextElement(run.Text, run, head).Size.Width > width)
						break;
					count = i;
				}
				if (count == 0 && result.Count == 0)
					count = 1;
				if (count > 0 && count < words.Count)
				{
					result.Add(new RunTextElement(run.Text, run, string.Concat(words.Take(count))));
					elements[0] = new RunTextElement(run.Text, run, string.Concat(words.Skip(count)));
					break;
				}
			}

			if (result.Count == 0)
			{
				result.Add(element);
				elements.RemoveAt(0);
			}
			break;
		}
		return result;
	}

	/// <summary>Takes off the smallest piece that can't be broken: the first word, or the first element.</summary>
	public static IReadOnlyList<TextElement> CutMinimumPossiblePart(List<TextElement> elements)
	{
		if (elements.Count == 0)
			return Array.Empty<TextElement>();

		if (elements[0] is RunTextElement run)
		{
			var words = _Words.Matches(run.Value ?? string.Empty).Select(match => match.Value).ToList();
			if (words.Count > 1)
			{
				elements[0] = new RunTextElement(run.Text, run, string.Concat(words.Skip(1)));
				return new[] { new RunTextElement(run.Text, run, words[0]) };
			}
		}

		var first = elements[0];
		elements.RemoveAt(0);
		return new[] { first };
	}
}

/// <summary>Helpers over lists of text elements.</summary>
internal static class TextElementListExtensions
{
	/// <summary>The elements as tagged text.</summary>
	public static TaggedText ToTaggedText(this IEnumerable<TextElement> elements) =>
		new TaggedText(elements.SelectMany(element => element.ToTaggedTextElements()));

	/// <summary>Adds a run; each tab in it becomes a tab element up to the next tab stop.</summary>
	public static void AddTextRun(this List<TextElement> elements, Text text, TaggedTextRun run)
	{
		foreach (var part in Regex.Split(run.Text ?? string.Empty, "(\t)"))
		{
			if (part == "\t")
				elements.Add(new TabTextElement(text, elements.Sum(element => element.Size.Width)));
			else if (part.Length != 0)
				elements.Add(new RunTextElement(text, new TaggedTextRun(run) { Text = part }));
		}
	}
}
