/*
 * Serializes a report document model into a zip archive. The order of entries is config.xml under
 * metadata, then description.bin, then an optional templatedata.bin, then one binary entry per
 * page under pages, and last a copy of each image file referenced by rectangles or table cells
 * under files. Each binary entry is a flat sequence of fields written one after another through
 * the stream extension methods, so a reader must consume them in exactly this order. Lists are
 * preceded by their count, booleans are written as a 1 or 0 byte, and optional parts are preceded
 * by a 1 or 0 presence byte.
 */
using Welletec.Extensions;
using Welletec.IO;
using Welletec.Reports.DataModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Welletec.Reports.IO
{
	using Welletec.Reports.DataModels;
	internal class ZipFileWriter : DocumentWriterBase<ZipArchive>
	{
		public ZipFileWriter(ZipArchive repository) : base(repository) { }

		public override void Write(DataModels.Document document)
		{
			// IsDisposed comes from the base class; the check stops any entry from being added to
			// the archive after the writer has been disposed.
			if (IsDisposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}

			WriteMetadata();
			WriteDescription(document.Description);

			if (document.TemplateData != null)
			{
				WriteTemplateData(document.TemplateData);
			}

			// Page entries are named by zero-based index, so the third page becomes Page_2.bin and
			// page order can be rebuilt from the names.
			var directory = Repository.CreateDirectory("pages");
			for (int i = 0; i < document.Pages.Count; i++)
			{
				var page = document.Pages[i];
				var stream = directory.CreateEntry($"Page_{i}.bin").OpenBuffered();
				WritePage(stream, page);
				stream.Close();
				stream.Dispose();
			}

			// The set collects only the images that pages actually use, and duplicates collapse,
			// so an image shared by two cells is copied once. An image with an empty FileName is
			// left out here, even though WriteImage still records it in the page entry.
			var processedFileIds = new HashSet<Guid>();
			foreach (var element in document.Pages.SelectMany(item => item.Elements))
			{
				if (element is Rectangle rectangle && !string.IsNullOrEmpty(rectangle.Image?.FileName))
				{
					processedFileIds.Add(rectangle.Image.FileId);
				}
				else if (element is Table table)
				{
					// Cells is nested, so it is flattened before picking the cells that have an
					// image file name.
					var imageFileIds = table.Cells
						.SelectMany(item => item)
						.Where(item => !string.IsNullOrEmpty(item.Image?.FileName))
						.Select(item => item.Image.FileId);

					foreach (var id in imageFileIds)
					{
						processedFileIds.Add(id);
					}
				}
			}

			directory = Repository.CreateDirectory("files");
			foreach (var id in processedFileIds)
			{
				// Ids with no entry in FilesManager.Files are skipped without error, and the page
				// still refers to them. The entry name is the id in "N" format plus the source
				// file's extension, for example the 32-digit hex id followed by ".png".
				if (document.FilesManager.Files.TryGetValue(id, out var file))
				{
					using var stream = directory.CreateEntry(id.ToString("N") + Path.GetExtension(file)).OpenBuffered();
					using var sourceStream = File.OpenRead(file);
					sourceStream.CopyTo(stream);
					stream.Close();
					sourceStream.Close();
				}
			}
		}

		/// <summary>
		/// Writes an XML config whose root holds a single storage element with the current storage
		/// version, encoded as UTF-16 through Encoding.Unicode; disposing the writer at the end of
		/// the method flushes it.
		/// </summary>
		private void WriteMetadata()
		{
			var directory = Repository.CreateDirectory("metadata");
			var entry = directory.CreateEntry("config.xml");

			var document = new XDocument(new XElement("config"));
			document.Root.Add(new XElement("storage", Globals.CurrentStorageVersion));

			using var writer = new XmlTextWriter(entry.OpenBuffered(), System.Text.Encoding.Unicode);
			document.WriteTo(writer);
		}

		private void WriteDescription(DocumentDescription description)
		{
			// Layout: the 16-byte document id, the type as one byte, the name, creator and
			// external id strings, then the attributes.
			var stream = Repository.CreateEntry("description.bin").OpenBuffered();

			stream.Write(description.DocumentId.ToByteArray());
			// Only the low byte of the type enum is stored, so the type value has to fit in a
			// byte.
			stream.Write((byte)description.Type);
			stream.WriteString(description.Name);
			stream.WriteString(description.Creator);
			stream.WriteString(description.ExternalId);

			WriteAttributes(stream, description.Attributes);

			stream.Close();
		}

		private void WriteTemplateData(DocumentTemplateData templateData)
		{
			var stream = Repository.CreateEntry("templatedata.bin").OpenBuffered();

			stream.Write(templateData.BeforeBuildScript);
			stream.Write(templateData.AfterBuildScript);
			stream.Write(templateData.RebuildProcessableTreeScript);

			// The count comes before the models so that a reader knows how many output model
			// blocks follow.
			stream.Write(templateData.OutputModels.Count);

			foreach (var outputModel in templateData.OutputModels)
			{
				WriteOutputModel(stream, outputModel);
			}

			WriteAttributes(stream, templateData.Attributes);

			stream.Close();
		}

		/// <summary>
		/// Layout: id bytes, name, numerator, ten scripts in a fixed before/after order, the
		/// count-prefixed sections, then the count-prefixed output areas.
		/// </summary>
		private void WriteOutputModel(Stream stream, OutputModel outputModel)
		{
			stream.Write(outputModel.Id.ToByteArray());

			stream.WriteString(outputModel.Name);

			WriteNumerator(stream, outputModel.Numerator);

			stream.Write(outputModel.BeforeFillDataLayerScript);
			stream.Write(outputModel.AfterFillDataLayerScript);
			stream.Write(outputModel.BeforeObjectProcessingScript);
			stream.Write(outputModel.AfterObjectProcessingScript);
			stream.Write(outputModel.BeforeOutputObjectScript);
			stream.Write(outputModel.AfterOutputObjectScript);
			stream.Write(outputModel.BeforeFillReportTableScript);
			stream.Write(outputModel.AfterFillReportTableScript);
			stream.Write(outputModel.BeforeFillReportTableRowScript);
			stream.Write(outputModel.AfterFillReportTableRowScript);

			stream.Write(outputModel.Sections.Count);
			foreach (var section in outputModel.Sections)
			{
				WriteOutputModelSection(stream, section);
			}

			stream.Write(outputModel.OutputAreas.Count);
			foreach (var outputArea in outputModel.OutputAreas)
			{
				stream.Write(outputArea.ToByteArray());
			}
		}

		private void WriteOutputModelSection(Stream stream, OutputModelSection section)
		{
			stream.WriteString(section.Expression);
			stream.Write(section.BeforeObjectProcessingScript);
			stream.Write(section.AfterObjectProcessingScript);
			stream.Write((byte)(section.IsUnbreakable ? 1 : 0));

			// The main table always comes before the after-children table; both are written even
			// when empty.
			WriteOutputModelSectionTable(stream, section.MainTable);
			WriteOutputModelSectionTable(stream, section.AfterChildrenTable);
		}

		private void WriteOutputModelSectionTable(Stream stream, OutputModelSectionTable table)
		{
			// Both grid sizes come first. The cells that follow have no count of their own and are
			// written in the outer-then-inner order of Cells.
			stream.Write(table.Columns.Count);
			stream.Write(table.Rows.Count);

			foreach (var cell in table.Cells.SelectMany(row => row).ToList())
			{
				stream.Write(cell.ColumnSpan);
				stream.Write((byte)(cell.IsMerged ? 1 : 0));
				stream.WriteString(cell.Expression);
				stream.Write((byte)(cell.SkipIfLineIsEmpty ? 1 : 0));
				WriteImageParameters(stream, cell.ImageParameters);
				WriteTextParameters(stream, cell.TextParameters);
				stream.Write(cell.FillScript);
			}

			// After all cells, there is one multiplier settings block for each row, in row order.
			foreach (var row in table.Rows)
			{
				WriteRowMultiplierSettings(stream, row.MultiplierSettings);
			}
		}

		private void WriteRowMultiplierSettings(Stream stream, OutputModelRowMultiplierSettings settings)
		{
			// This enum is written as an int, while other enums in this format are written as a
			// single byte.
			stream.Write((int)settings.ValueType);
			stream.Write(settings.Value);
			stream.Write(settings.AttributeName);
			stream.Write(settings.Script);
		}

		/// <summary>
		/// Layout: id bytes, width, height, attributes, elements, then a presence byte for the
		/// page's template data.
		/// </summary>
		private void WritePage(Stream stream, Page page)
		{
			stream.Write(page.Id.ToByteArray());
			stream.Write(page.Width);
			stream.Write(page.Height);

			WriteAttributes(stream, page.Attributes);
			WritePageElements(stream, page.Elements);

			if (page.TemplateData != null)
			{
				stream.Write((byte)1);
				stream.Write(page.TemplateData.BaseReportId.ToByteArray());
				stream.WriteString(page.TemplateData.BaseReport);
				stream.Write(page.TemplateData.BaseReportPageIndex);
				stream.Write(page.TemplateData.BeforeFillScript);
				stream.Write(page.TemplateData.AfterFillScript);
				WriteAttributes(stream, page.TemplateData.Attributes);
			}
			else
			{
				stream.Write((byte)0);
			}
		}

		/// <summary>
		/// Each element starts with a common header (id, name, type byte, fixed flag, two points,
		/// z-order). A type-specific payload follows, then the attributes. Types without a case
		/// below get no payload.
		/// </summary>
		private void WritePageElements(Stream stream, List<PageElement> elements)
		{
			stream.Write(elements.Count);

			foreach (var element in elements)
			{
				stream.Write(element.Id.ToByteArray());
				stream.WriteString(element.Name);
				stream.Write((byte)element.Type);
				stream.Write((byte)(element.IsFixed ? 1 : 0));
				WritePoint(stream, element.BeginPoint);
				WritePoint(stream, element.EndPoint);
				stream.Write(element.ZOrder);

				switch (element.Type)
				{
					case PageElementType.Line:
					{
						// The casts depend on Type matching the runtime class; if it does not, an
						// InvalidCastException stops the write partway.
						var line = (Line)element;
						stream.Write(line.Thickness);
						stream.Write((byte)line.StartEdge);
						stream.Write((byte)line.EndEdge);
						break;
					}
					case PageElementType.Rectangle:
					{
						var rectangle = (Rectangle)element;
						WriteThickness(stream, rectangle.BorderThickness);
						WriteThickness(stream, rectangle.Padding);
						WriteText(stream, rectangle.Text);
						WriteImage(stream, rectangle.Image);
						WriteMarkers(stream, rectangle.Markers);

						if (rectangle.TemplateData != null)
						{
							stream.Write((byte)1);
							stream.Write(rectangle.TemplateData.FillScriptFunction);
							WriteAttributes(stream, rectangle.TemplateData.Attributes);
						}
						else
						{
							stream.Write((byte)0);
						}
						break;
					}
					case PageElementType.Table:
					{
						var table = (Table)element;
						WriteTable(stream, table);
						break;
					}
					case PageElementType.OutputArea:
					{
						var outputArea = (OutputArea)element;
						WriteOutputArea(stream, outputArea);
						break;
					}
				}

				WriteAttributes(stream, element.Attributes);
			}
		}

		/// <summary>
		/// Column widths and row heights are each written after their own count.
		/// </summary>
		private void WriteOutputArea(Stream stream, OutputArea outputArea)
		{
			stream.Write(outputArea.Columns.Count);
			foreach (var width in outputArea.Columns)
			{
				stream.Write(width);
			}

			stream.Write(outputArea.Rows.Count);
			foreach (var height in outputArea.Rows)
			{
				stream.Write(height);
			}
		}

		/// <summary>
		/// Layout: markers, count-prefixed column widths, count-prefixed row heights, then every
		/// cell. Each cell carries its own position and spans, so merged cells can be rebuilt.
		/// </summary>
		private void WriteTable(Stream stream, Table table)
		{
			WriteMarkers(stream, table.Markers);

			stream.Write(table.Columns.Count);
			foreach (var width in table.Columns)
			{
				stream.Write(width);
			}

			stream.Write(table.Rows.Count);
			foreach (var height in table.Rows)
			{
				stream.Write(height);
			}

			foreach (var cell in table.Cells.SelectMany(row => row).ToList())
			{
				WriteTableCell(stream, cell);
			}
		}

		private void WriteTableCell(Stream stream, TableCell cell)
		{
			stream.Write(cell.Column);
			stream.Write(cell.ColumnSpan);
			stream.Write(cell.Row);
			stream.Write(cell.RowSpan);
			stream.Write((byte)(cell.IsMerged ? 1 : 0));
			WriteThickness(stream, cell.BorderThickness);
			WriteThickness(stream, cell.Padding);
			WriteText(stream, cell.Text);
			WriteImage(stream, cell.Image);
			WriteAttributes(stream, cell.Attributes);
			WriteMarkers(stream, cell.Markers);

			if (cell.TemplateData != null)
			{
				stream.Write((byte)1);
				stream.Write(cell.TemplateData.FillScriptFunction);
				WriteAttributes(stream, cell.TemplateData.Attributes);
			}
			else
			{
				stream.Write((byte)0);
			}
		}

		/// <summary>
		/// Markers are written with the Write overload rather than WriteString, which the names
		/// elsewhere use. A reader must match this overload.
		/// </summary>
		private void WriteMarkers(Stream stream, List<string> markers)
		{
			stream.Write(markers.Count);
			foreach (var marker in markers)
			{
				stream.Write(marker);
			}
		}

		private void WriteAttributes(Stream stream, List<DataModels.Attribute> attributes)
		{
			stream.Write(attributes.Count);
			foreach (var attribute in attributes)
			{
				stream.Write(attribute);
			}
		}

		private void WritePoint(Stream stream, Point point)
		{
			stream.Write(point.X);
			stream.Write(point.Y);
		}

		/// <summary>
		/// The fixed order is left, top, right, bottom.
		/// </summary>
		private void WriteThickness(Stream stream, Thickness thickness)
		{
			stream.Write(thickness.Left);
			stream.Write(thickness.Top);
			stream.Write(thickness.Right);
			stream.Write(thickness.Bottom);
		}

		private void WriteImageParameters(Stream stream, ImageParameters parameters)
		{
			stream.Write((byte)parameters.Stretch);
			stream.Write((byte)parameters.HorizontalAlignment);
			stream.Write((byte)parameters.VerticalAlignment);

			WriteThickness(stream, parameters.Margin);
		}

		/// <summary>
		/// A null image becomes a single 0 byte. Otherwise the FileId is stored as an "N" string,
		/// which matches the base name of the entry copied under files.
		/// </summary>
		private void WriteImage(Stream stream, Image image)
		{
			if (image == null)
			{
				stream.Write((byte)0);
				return;
			}

			stream.Write((byte)1);

			stream.WriteString(image.FileName);
			stream.WriteString(image.FileId.ToString("N"));

			WriteImageParameters(stream, image.Parameters);
		}

		/// <summary>
		/// Font, size, alignments, line height, margin, angle and colour come first, followed by
		/// five style flags, each one byte.
		/// </summary>
		private void WriteTextParameters(Stream stream, TextParameters parameters)
		{
			stream.WriteString(parameters.FontName);
			stream.Write(parameters.FontSize);
			stream.Write((byte)parameters.HorizontalAlignment);
			stream.Write((byte)parameters.VerticalAlignment);
			stream.Write(parameters.LineHeight);
			WriteThickness(stream, parameters.Margin);
			stream.Write(parameters.Angle);
			stream.Write(parameters.Color);

			stream.Write((byte)(parameters.IsBold ? 1 : 0));
			stream.Write((byte)(parameters.IsItalic ? 1 : 0));
			stream.Write((byte)(parameters.IsUnderline ? 1 : 0));
			stream.Write((byte)(parameters.IsStrikethrough ? 1 : 0));
			stream.Write((byte)(parameters.WrapText ? 1 : 0));
		}

		/// <summary>
		/// A null text becomes a single 0 byte with no parameters after it.
		/// </summary>
		private void WriteText(Stream stream, Text text)
		{
			if (text == null)
			{
				stream.Write((byte)0);
				return;
			}

			stream.Write((byte)1);
			stream.WriteString(text.Value);
			WriteTextParameters(stream, text.Parameters);
		}

		/// <summary>
		/// Two flags frame the four numeric settings: the enabled flag comes first, and the two
		/// numbering flags come last.
		/// </summary>
		private void WriteNumerator(Stream stream, Numerator numerator)
		{
			stream.Write((byte)(numerator.IsEnabled ? 1 : 0));
			stream.Write(numerator.Start);
			stream.Write(numerator.Increment);
			stream.Write(numerator.DigitsMinCount);
			stream.Write(numerator.Column);
			stream.Write((byte)(numerator.UseServiceSymbolOnFollowingLines ? 1 : 0));
			stream.Write((byte)(numerator.IsTablesEndToEndNumberingEnabled ? 1 : 0));
		}
	}
}
