/*
 * Produces MD5 fingerprints of report layouts: a document hash is taken over its page hashes in
 * page order, a page hash over its rounded size and its element hashes, and an element hash over
 * the geometry, text and image properties written to a scratch stream. Doubles are scaled to
 * hundredths and rounded before writing, so differences below about 0.005 units usually leave the
 * result unchanged. The protected virtual Write overloads form a tree, one per element kind, that
 * a subclass can override. Each Calculate call creates its own MemoryStream and MD5 instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Welletec.Extensions;

namespace Welletec.Reports
{
	public class HashCalculator
	{
		/// <summary>
		/// Characters that Write(Stream, Text) strips from one end of a text line when the line's
		/// angle and alignment select that end.
		/// </summary>
		protected static readonly char[] InvisibleSymbols = new[] { '\u00A0', ' ', '\t' };

		/// <summary>
		/// Writes each page hash in page order and hashes the result, so reordering pages changes
		/// the document hash; a document with no pages yields the MD5 of an empty buffer.
		/// </summary>
		public virtual byte[] Calculate(Document document)
		{
			using (var tempStorage = new MemoryStream())
			{
				using (var hasher = MD5.Create())
				{
					foreach (var page in document.Pages)
					{
						var bytes = Calculate(page);
						tempStorage.Write(bytes);
					}

					return hasher.ComputeHash(tempStorage.ToArray());
				}
			}
		}

		public virtual byte[] Calculate(Page page)
		{
			if (page == null)
			{
				throw new ArgumentNullException(nameof(page));
			}

			using (var tempStorage = new MemoryStream())
			{
				using (var hasher = MD5.Create())
				{
					// Page height then width, in hundredths, open the page buffer, so the same
					// elements on a page of a different size give a different hash.
					tempStorage.Write(ConvertDoubleToHashInt(page.Height));
					tempStorage.Write(ConvertDoubleToHashInt(page.Width));

					// Element hashes are kept as hyphenated hex strings in a set, so identical
					// elements on a page contribute once; two equal lines at the same bounds add a
					// single entry.
					var bytesArray = new HashSet<string>();
					foreach (var element in page.Elements)
					{
						var bytes = Calculate(element);
						bytesArray.Add(BitConverter.ToString(bytes));
					}

					foreach (var byteString in bytesArray)
					{
						tempStorage.Write(byteString);
					}

					return hasher.ComputeHash(tempStorage.ToArray());
				}
			}
		}

		public virtual byte[] Calculate(PageElement pageElement)
		{
			if (pageElement == null)
			{
				throw new ArgumentNullException(nameof(pageElement));
			}

			using (var tempStorage = new MemoryStream())
			{
				// The element is serialized before hashing; an element that writes nothing still
				// gets a hash, the MD5 of an empty buffer.
				Write(tempStorage, pageElement);
				using (var hasher = MD5.Create())
				{
					return hasher.ComputeHash(tempStorage.ToArray());
				}
			}
		}

		/// <summary>
		/// Scales to hundredths and rounds with Math.Round's default midpoint-to-even rule; for
		/// example 12.3456 becomes 1234.56 and then 1235.
		/// </summary>
		protected static int ConvertDoubleToHashInt(double val)
		{
			return (int)Math.Round(val * 100);
		}

		protected virtual void Write(Stream stream, PageElement pageElement)
		{
			var bounds = pageElement.Bounds;
			// Only elements whose width and height both round to zero are skipped; one zero
			// dimension alone, as in a horizontal line, is still hashed.
			if (ConvertDoubleToHashInt(bounds.Height) == 0 && ConvertDoubleToHashInt(bounds.Width) == 0)
			{
				return;
			}

			bool isWrittenSuccessfully = pageElement switch
			{
				Table table => Write(stream, table),
				Rectangle rectangle => Write(stream, rectangle),
				Line line => Write(stream, line),
				OutputArea outputArea => Write(stream, outputArea),
				_ => false
			};

			// Bounds are appended only after a successful content write, so unknown element types
			// and zero-thickness lines add no coordinates.
			if (!isWrittenSuccessfully)
			{
				return;
			}

			Write(stream, bounds.BeginPoint);
			Write(stream, bounds.EndPoint);
		}

		protected virtual bool Write(Stream stream, Line line)
		{
			var thicknessInt = ConvertDoubleToHashInt(line.Thickness);
			// A thickness below about 0.005 rounds to 0 and makes the line count as not written.
			if (thicknessInt == 0)
			{
				return false;
			}

			stream.Write(thicknessInt);
			stream.Write((int)line.StartEdge);
			stream.Write((int)line.EndEdge);

			return true;
		}

		protected virtual bool Write(Stream stream, Rectangle rect)
		{
			Write(stream, rect.BorderThickness);
			Write(stream, rect.Text);
			Write(stream, rect.Image);

			return true;
		}

		protected virtual bool Write(Stream stream, Table table)
		{
			// A null attribute or a value that is not an int is hashed as style 0.
			var bordersStyle = table.Attributes["BordersStyle"]?.Value is int style ? style : 0;
			stream.Write(bordersStyle);

			// Writing each count before its sizes keeps the lists apart: rows {10} with columns
			// {20, 30} hash differently from rows {10, 20} with columns {30}.
			stream.Write(table.Rows.Count);
			foreach (var row in table.Rows)
			{
				stream.Write(ConvertDoubleToHashInt(row));
			}

			stream.Write(table.Columns.Count);
			foreach (var column in table.Columns)
			{
				stream.Write(ConvertDoubleToHashInt(column));
			}

			// Cells are visited row by row, and each writes its own column and row index as well.
			for (var row = 0; row < table.Rows.Count; row++)
			{
				for (var column = 0; column < table.Columns.Count; column++)
				{
					Write(stream, table[row, column]);
				}
			}

			return true;
		}

		protected virtual bool Write(Stream stream, OutputArea area)
		{
			stream.Write(area.Rows.Count);
			foreach (var row in area.Rows)
			{
				stream.Write(ConvertDoubleToHashInt(row));
			}

			stream.Write(area.Columns.Count);
			foreach (var column in area.Columns)
			{
				stream.Write(ConvertDoubleToHashInt(column));
			}

			return true;
		}

		protected virtual void Write(Stream stream, TableCell cell)
		{
			// Cells flagged as merged contribute nothing; other cells write their position,
			// ColumnSpan, borders, text and image.
			if (cell.IsMerged)
			{
				return;
			}

			stream.Write(cell.Column);
			stream.Write(cell.Row);
			stream.Write(cell.ColumnSpan);
			Write(stream, cell.BorderThickness);
			Write(stream, cell.Text);
			Write(stream, cell.Image);
		}

		protected virtual void Write(Stream stream, Text text)
		{
			if (text.IsEmpty)
			{
				return;
			}

			stream.Write(ConvertDoubleToHashInt(text.Angle));
			stream.Write(text.Color);
			Write(stream, text.Margin);
			stream.Write(text.FontName);
			stream.Write(ConvertDoubleToHashInt(text.FontSize));
			stream.Write(ConvertDoubleToHashInt(text.LineHeight));
			stream.Write((int)text.HorizontalAlignment);
			stream.Write((int)text.VerticalAlignment);
			// Each style flag is written as a 0 or 1 ushort, in the order bold, italic,
			// strikethrough, underline.
			stream.Write((ushort)(text.IsBold ? 1 : 0));
			stream.Write((ushort)(text.IsItalic ? 1 : 0));
			stream.Write((ushort)(text.IsStrikethrough ? 1 : 0));
			stream.Write((ushort)(text.IsUnderline ? 1 : 0));

			var trimEnd = false;
			var trimStart = false;
			var containerSize = text.Container?.Size ?? Size.Empty;

			// Chooses the trimmed end from angle and alignment: at 0 degrees Left or Stretch trims
			// the end and Right the start, at 180 the reverse; at 90 Top or Stretch trims the
			// start and Bottom the end, at 270 the reverse. Other alignments and angles trim
			// nothing.
			if (text.Angle.AlmostEquals(0))
			{
				switch (text.HorizontalAlignment)
				{
					case HorizontalAlignment.Left:
					case HorizontalAlignment.Stretch:
						trimEnd = true;
						break;
					case HorizontalAlignment.Right:
						trimStart = true;
						break;
				}
			}
			else if (text.Angle.AlmostEquals(180))
			{
				switch (text.HorizontalAlignment)
				{
					case HorizontalAlignment.Left:
					case HorizontalAlignment.Stretch:
						trimStart = true;
						break;
					case HorizontalAlignment.Right:
						trimEnd = true;
						break;
				}
			}
			else if (text.Angle.AlmostEquals(90))
			{
				switch (text.VerticalAlignment)
				{
					case VerticalAlignment.Top:
					case VerticalAlignment.Stretch:
						trimStart = true;
						break;
					case VerticalAlignment.Bottom:
						trimEnd = true;
						break;
				}
			}
			else if (text.Angle.AlmostEquals(270))
			{
				switch (text.VerticalAlignment)
				{
					case VerticalAlignment.Top:
					case VerticalAlignment.Stretch:
						trimEnd = true;
						break;
					case VerticalAlignment.Bottom:
						trimStart = true;
						break;
				}
			}

			var textWidth = 0d;
			var textHeight = 0d;

			foreach (var line in text.Lines)
			{
				var lineWidth = line.Size.Width;
				var taggedText = line.ToTaggedText();
				// Padding decorators are removed before the line is turned into a string, so they
				// do not enter the hash.
				taggedText.Elements.RemoveAll(item => item is TaggedTextDecorator { Shape: TaggedTextDecoratorShape.Padding });
				var normalizedLine = taggedText.ToString();

				// Trimming applies only to lines measured narrower than the container.
				if (lineWidth < containerSize.Width)
				{
					if (trimEnd)
					{
						normalizedLine = normalizedLine.TrimEnd(InvisibleSymbols);
					}

					if (trimStart)
					{
						normalizedLine = normalizedLine.TrimStart(InvisibleSymbols);
					}
				}

				stream.Write(normalizedLine);
				textWidth = Math.Max(line.Size.Width, textWidth);
				textHeight += line.Size.Height;
			}

			// Without a container only the per-line strings are written.
			if (text.Container == null)
			{
				return;
			}

			stream.Write(ConvertDoubleToHashInt(Math.Max(text.Container.Size.Width, textWidth)));
			stream.Write(ConvertDoubleToHashInt(Math.Max(text.Container.Size.Height, textHeight)));
		}

		protected virtual void Write(Stream stream, Image image)
		{
			if (image.IsEmpty)
			{
				return;
			}

			// The image content enters the stream as its MD5 rather than as raw bytes.
			using (var imageHasher = MD5.Create())
			{
				stream.Write(imageHasher.ComputeHash(image.Content));
			}

			Write(stream, image.Margin);
			stream.Write((int)image.Stretch);
			stream.Write((int)image.HorizontalAlignment);
			stream.Write((int)image.VerticalAlignment);
		}

		protected virtual void Write(Stream stream, Point point)
		{
			stream.Write(ConvertDoubleToHashInt(point.X));
			stream.Write(ConvertDoubleToHashInt(point.Y));
		}

		protected virtual void Write(Stream stream, Thickness thickness)
		{
			stream.Write(ConvertDoubleToHashInt(thickness.Left));
			stream.Write(ConvertDoubleToHashInt(thickness.Top));
			stream.Write(ConvertDoubleToHashInt(thickness.Right));
			stream.Write(ConvertDoubleToHashInt(thickness.Bottom));
		}
	}
}
