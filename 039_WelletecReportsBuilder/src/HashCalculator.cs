/*
 * Computes an MD5 fingerprint of a page's visible layout. Calculate(Page) writes the page size and
 * then each element into a memory stream through the private Write extension overloads, which
 * dispatch by element type down to cells, text, images, points and thicknesses; sizes and
 * coordinates are scaled to hundredths and rounded to int first. Zero-size elements,
 * zero-thickness lines and tables whose markers match the hiding regex contribute nothing. Version
 * 1 hashes one stream of all elements; other versions hash each element on its own and then hash
 * the set of those hashes.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Welletec.Extensions;

namespace Welletec.Reports.Builder;

internal static class HashCalculator
{
	private const uint CURRENT_VERSION = 2;

	/// <summary>
	/// Matches whole marker names only: ChangeBlock followed by any one character and digits (such
	/// as ChangeBlock.3), or exactly page_no, skv_no or IgnoreInStatistics.
	/// </summary>
	private static readonly Regex _HidingMarkersRegex = new("^(ChangeBlock.[0-9]+|page_no|skv_no|IgnoreInStatistics)$", RegexOptions.Compiled | RegexOptions.Singleline);
	private static readonly char[] _NotVisibleSymbols = { '\u00A0', ' ', '\t' };

	public static byte[] Calculate(Page page, uint version = CURRENT_VERSION)
	{
		if (page == null)
			throw new ArgumentNullException(nameof(page));

		using var stream = new MemoryStream();
		using var md5 = MD5.Create();
		
		stream.Write(page.Height.ConvertDouble()); //Для учета изменения размера страницы
		stream.Write(page.Width.ConvertDouble());

		// Version 1 returns a bare 16-byte MD5, with the elements written in page order.
		if (version == 1)
		{
			foreach (var element in page.Elements)
				stream.Write(element);

			return md5.ComputeHash(stream.ToArray());
		}

		// Each element's MD5 is kept as a hex string in a set, so two identical elements add a
		// single entry between them.
		var elementHashes = new System.Collections.Generic.HashSet<string>();
		foreach (var element in page.Elements)
		{
			var elementHash = Calculate(element);
			elementHashes.Add(BitConverter.ToString(elementHash));
		}
		
		foreach (var elementHash in elementHashes)
			stream.Write(elementHash);

		// The result is 20 bytes: the four bytes BitConverter gives for CURRENT_VERSION, followed
		// by the 16-byte MD5.
		return BitConverter.GetBytes(CURRENT_VERSION).Concat(md5.ComputeHash(stream.ToArray())).ToArray();
	}

	public static byte[] Calculate(PageElement pageElement)
	{
		if (pageElement == null)
			throw new ArgumentNullException(nameof(pageElement));

		using var stream = new MemoryStream();
		stream.Write(pageElement);

		using var md5 = MD5.Create();
		return md5.ComputeHash(stream.ToArray());
	}

	private static bool IsIgnored(IMarkableEntity entity)
	{
		return entity.Markers.Any(_HidingMarkersRegex.IsMatch);
	}

	private static void Write(this Stream stream, PageElement pageElement)
	{
		var bounds = pageElement.Bounds;
		if (bounds.Height.ConvertDouble() == 0 && bounds.Width.ConvertDouble() == 0)
			return; //Если у элемента высота и ширина равны 0, то его не требуется обрабатывать в хэше

		// Each typed writer reports whether the element counts; on false, and for any other
		// element type, the bounds are not written either, so the element adds nothing at all.
		bool result;
		switch (pageElement)
		{
			case Table table:
				result = stream.Write(table);
				break;
			case Rectangle rectangle:
				result = stream.Write(rectangle);
				break;
			case Line line:
				result = stream.Write(line);
				break;
			case OutputArea area:
				result = stream.Write(area);
				break;
			default:
				result = false;
				break;
		}

		if (!result)
			return;
		stream.Write(bounds.BeginPoint);
		stream.Write(bounds.EndPoint);
	}

	private static bool Write(this Stream stream, Line line)
	{
		var thickness = line.Thickness.ConvertDouble();
		// The comparison is made after scaling, so a thickness of 0.004 becomes 0 and drops the
		// line together with its bounds.
		if (thickness == 0)
			return false;
		stream.Write(thickness);
		stream.Write((int) line.StartEdge);
		stream.Write((int) line.EndEdge);
		return true;
	}

	private static bool Write(this Stream stream, Rectangle rect)
	{
		stream.Write(rect.BorderThickness);
		stream.Write(rect.Text);
		stream.Write(rect.Image);
		return true;
	}

	private static bool Write(this Stream stream, Table table)
	{
		if (IsIgnored(table))
			return false;

		// A missing BordersStyle, or one that is not an IntegerAttribute, is written as 0.
		var borderStyle = (table.Attributes["BordersStyle"] as IntegerAttribute)?.Value ?? 0;
		stream.Write(System.Convert.ToInt32(borderStyle));
		
		stream.Write(table.Rows.Count);
		foreach (var row in table.Rows)
			stream.Write(row.ConvertDouble());

		stream.Write(table.Columns.Count);
		foreach (var column in table.Columns)
			stream.Write(column.ConvertDouble());

		for (var rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
		{
			for (var columnIndex = 0; columnIndex < table.Columns.Count; columnIndex++)
			{
				stream.Write(table[rowIndex, columnIndex]);
			}
		}

		return true;
	}

	private static bool Write(this Stream stream, OutputArea area)
	{
		stream.Write(area.Rows.Count);
		foreach (var row in area.Rows)
			stream.Write(row.ConvertDouble());

		stream.Write(area.Columns.Count);
		foreach (var column in area.Columns)
			stream.Write(column.ConvertDouble());

		return true;
	}

	private static void Write(this Stream stream, TableCell cell)
	{
		// Cells flagged IsMerged write nothing, so only unmerged cells contribute.
		if (cell.IsMerged)
			return;

		stream.Write(cell.Column);
		stream.Write(cell.Row);
		stream.Write(cell.ColumnSpan);

		stream.Write(cell.BorderThickness);
		stream.Write(cell.Text);
		stream.Write(cell.Image);
	}

	private static void Write(this Stream stream, Text text)
	{
		if (text.IsEmpty || text.Container is IMarkableEntity entity && IsIgnored(entity))
			return;
		stream.Write(text.Angle.ConvertDouble());
		stream.Write(text.Color);
		stream.Write(text.Margin);
		stream.Write(text.FontName);
		stream.Write(text.FontSize.ConvertDouble());
		stream.Write(text.LineHeight.ConvertDouble());
		stream.Write((int) text.HorizontalAlignment);
		stream.Write((int) text.VerticalAlignment);
		stream.Write(text.IsBold ? (ushort) 1 : (ushort) 0);
		stream.Write(text.IsItalic ? (ushort) 1 : (ushort) 0);
		stream.Write(text.IsStrikethrough ? (ushort) 1 : (ushort) 0);
		stream.Write(text.IsUnderline ? (ushort) 1 : (ushort) 0);

		// These flags pick which end of each line may lose invisible characters: at 0° left or
		// stretched text trims its end and right-aligned text its start, 180° mirrors this, and at
		// 90° and 270° the vertical alignment decides in the same way. Centered text and any other
		// angle trim nothing.
		var checkLeftSide = false;
		var checkRightSide = false;
		var size = text.Container.Size;
		if (text.Angle.AlmostEquals(0))
		{
			switch (text.HorizontalAlignment)
			{
				case HorizontalAlignment.Left:
				case HorizontalAlignment.Stretch:
					checkRightSide = true;
					break;
				case HorizontalAlignment.Right:
					checkLeftSide = true;
					break;
			}
		}
		else if (text.Angle.AlmostEquals(180))
		{
			switch (text.HorizontalAlignment)
			{
				case HorizontalAlignment.Left:
				case HorizontalAlignment.Stretch:
					checkLeftSide = true;
					break;
				case HorizontalAlignment.Right:
					checkRightSide = true;
					break;
			}
		}
		else if (text.Angle.AlmostEquals(90))
		{
			switch (text.VerticalAlignment)
			{
				case VerticalAlignment.Top:
				case VerticalAlignment.Stretch:
					checkLeftSide = true;
					break;
				case VerticalAlignment.Bottom:
					checkRightSide = true;
					break;
			}
		}
		else if (text.Angle.AlmostEquals(270))
		{
			switch (text.VerticalAlignment)
			{
				case VerticalAlignment.Top:
				case VerticalAlignment.Stretch:
					checkRightSide = true;
					break;
				case VerticalAlignment.Bottom:
					checkLeftSide = true;
					break;
			}
		}

		double maxLineWidth = 0, totalLinesHeight = 0;
		foreach (var line in text.Lines)
		{
			var width = line.Size.Width;
			var tags = line.ToTaggedText();
			// Bottom decorators are removed before the tagged text becomes a string, so they don't
			// affect the hash.
			tags.Elements.RemoveAll(item => item is TaggedTextDecorator decorator && decorator.Shape == TaggedTextDecoratorShape.Bottom);
			var formattedText = tags.ToString();
			// Trimming applies only to lines narrower than the container: a 40-wide line in a
			// 50-wide box loses its trailing spaces when left-aligned at 0°, while a 60-wide line
			// keeps them.
			if (width < size.Width)
			{
				if (checkLeftSide)
					formattedText = formattedText.TrimStart(_NotVisibleSymbols);
				if (checkRightSide)
					formattedText = formattedText.TrimEnd(_NotVisibleSymbols);
			}
			stream.Write(formattedText);

			maxLineWidth = Math.Max(line.Size.Width, maxLineWidth);
			totalLinesHeight += line.Size.Height;
		}

		if (text.Container == null)
			return;
		// The larger of container and content size is written; for example, a 50 by 10 box holding
		// two lines, 40 and 60 wide and 6 high each, writes 6000 and 1200.
		stream.Write(Math.Max(text.Container.Size.Width, maxLineWidth).ConvertDouble());
		stream.Write(Math.Max(text.Container.Size.Height, totalLinesHeight).ConvertDouble());
	}

	private static void Write(this Stream stream, Image image)
	{
		if (image.IsEmpty || image.Container is IMarkableEntity entity && IsIgnored(entity))
			return;
		using var md5 = MD5.Create();
		// Image bytes go in as their MD5, so any image adds 16 bytes plus its layout settings.
		stream.Write(md5.ComputeHash(image.Content));

		stream.Write(image.Margin);
		stream.Write((int) image.Stretch);
		stream.Write((int) image.HorizontalAlignment);
		stream.Write((int) image.VerticalAlignment);
	}

	private static void Write(this Stream stream, Point point)
	{
		stream.Write(point.X.ConvertDouble());
		stream.Write(point.Y.ConvertDouble());
	}

	private static void Write(this Stream stream, Thickness thickness)
	{
		stream.Write(thickness.Left.ConvertDouble());
		stream.Write(thickness.Top.ConvertDouble());
		stream.Write(thickness.Right.ConvertDouble());
		stream.Write(thickness.Bottom.ConvertDouble());
	}

	private static int ConvertDouble(this double val)
	{
		// Scales to hundredths and rounds, so 1.236 becomes 124 and 0.004 becomes 0, and smaller
		// differences don't change the hash.
		return (int) Math.Round(val * 100);
	}
}
