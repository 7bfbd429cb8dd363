/*
 * Rebuilds a report Document from a zip archive of binary entries: description.bin,
 * templatedata.bin, metadata/config.xml holding the storage version, a files directory of attached
 * files, and a pages directory with one entry per page. Read first obtains the storage version and
 * passes it to every private reader, because some fields exist only from a given version on and
 * others only before it. The binary records carry no lengths or tags, so each reader must consume
 * exactly its fields in a fixed order; one misread value shifts every read after it. The
 * _FilesManager field exists only while Read runs, and ReadImage adds images embedded in older
 * pages to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

using Welletec.Extensions;
using Welletec.Reports.DataModels;

using Image = Welletec.Reports.DataModels.Image;
using Rectangle = Welletec.Reports.DataModels.Rectangle;

namespace Welletec.Reports.IO;
using Welletec.Reports.DataModels;

/// <summary>
/// Represents the zip file reader.
/// </summary>
internal class ZipFileReader : DocumentReaderBase<ZipArchive>
{
    #region private fields

    /// <summary>
    /// The files manager.
    /// </summary>
    private Welletec.Reports.FilesManager _FilesManager;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ZipFileReader"/> class.
    /// </summary>
    /// <param name="repository">The repository.</param>
    public ZipFileReader(ZipArchive repository)
        : base(repository)
    {
    }

    /// <exception cref="ObjectDisposedException"></exception>
    /// <exception cref="UnsupportedEnvironmentException"></exception>
    public override DataModels.Document Read()
    {
        // Repository may already be null after disposal, so the check comes before any archive
        // access.
        if (IsDisposed)
            throw new ObjectDisposedException(GetType().Name);

        var document = new DataModels.Document();
        // Creating the files manager can fail in the current environment; that failure is reported
        // as UnsupportedEnvironmentException naming the storage path.
        try { _FilesManager = new(); }
        catch (Exception ex) { throw new UnsupportedEnvironmentException(nameof(FilesManager.StoragePath), ex); }

        // The document gets the same storage path the reader's files manager uses.
        document.FilesManager.StoragePath = _FilesManager.StoragePath;
        try 
        {
            // The storage version must be known before templatedata.bin or any page is parsed,
            // because their layouts depend on it.
            var metadata = ReadMetadata();

            document.Description = ReadDescription();
            // The document takes its Id from the GUID stored in description.bin, or the
            // description's default when that entry is absent.
            document.Id = document.Description.DocumentId;
            document.TemplateData = ReadTemplateData(metadata);

            // Every entry under files is registered with the files manager, so images written in
            // newer versions can refer to them by file id.
            var directory = Repository.GetDirectory("files");
            if (directory?.Entries is not null)
            {
                foreach (var entry in directory.Entries)
                    _FilesManager.Add(entry);
            }

            directory = Repository.GetDirectory("pages");
            if (directory?.Entries is null)
                return document;

            // Pages is filled with one null per entry so pages can be stored by number in any
            // order the archive lists them.
            document.Pages.AddRange(Enumerable.Repeat<Page>(null, directory.Entries.Count));
            foreach (var entry in directory.Entries)
            {
                // The page number is every digit of the entry name joined, so a name such as
                // page3.bin gives index 3; the numbers must run from zero to the entry count minus
                // one, otherwise the indexer throws.
                var number = int.Parse(new string(entry.Name.Where(char.IsDigit).ToArray()));
                using var stream = entry.OpenBuffered();
                document.Pages[number] = ReadPage(stream, metadata);
            }

            // Taken after all pages are read, so files added by ReadImage from older embedded
            // images are included.
            document.FilesManager = _FilesManager.ToDataModel();
            
            return document;
        }
        finally
        {
            // Cleared even when parsing throws, so later ReadImage calls outside Read do not
            // register files.
            _FilesManager = null;
        }
    }

    /// <exception cref="ObjectDisposedException"></exception>
    public override DocumentDescription ReadDescription()
    {
        if (IsDisposed)
            throw new ObjectDisposedException(GetType().Name);

        // With no description.bin entry, an empty description is returned rather than an error.
        var description = new DocumentDescription();
        var entry = Repository.GetEntry("description.bin");
        
        if (entry is not null)
        {
            using var stream = entry.OpenBuffered();
            // Layout is a 16-byte GUID, one type byte, then name, creator and external id strings,
            // followed by the attribute list.
            description.DocumentId = new Guid(stream.ReadBytes(16));
            description.Type = (DocumentType)stream.ReadByte();
            description.Name = stream.ReadString(true);
            description.Creator = stream.ReadString(true);
            description.ExternalId = stream.ReadString(true);

            // The storage version is read again here because this method can also be called on its
            // own, outside Read.
            var metadata = ReadMetadata();
            ReadAttributes(stream, description.Attributes, metadata);
        }
        return description;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private DocumentMetadata ReadMetadata()
    {
        // Any missing piece, whether the directory, config.xml, the storage element or a valid
        // integer in it, leaves StorageVersion at its default.
        var metadata = new DocumentMetadata();
        var directory = Repository.GetDirectory("metadata");
        
        if (directory?.Entries is null)
            return metadata;

        var entry = directory.GetEntry("config.xml");
        
        if (entry is null)
            return metadata;
            
        using var stream = entry.OpenBuffered();
        var configuration = XDocument.Load(stream).Root;
        var element = configuration?.Element(XName.Get("storage"));

        if (element is null)
            return metadata;

        // Parsed with the invariant culture so the version number does not depend on the machine's
        // locale.
        if (!int.TryParse(element.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var version))
            return metadata;

        metadata.StorageVersion = version;
        return metadata;
    }
    
    /// <exception cref="ObjectDisposedException"></exception>
    private DocumentTemplateData ReadTemplateData(DocumentMetadata metadata)
    {
        if (IsDisposed)
            throw new ObjectDisposedException(GetType().Name);

        // An archive without templatedata.bin yields null template data, not an empty object.
        var entry = Repository.GetEntry("templatedata.bin");
        
        if (entry is null)
            return null;

        var templateData = new DocumentTemplateData();

        using var stream = entry.OpenBuffered();
        // The three document scripts come first in this fixed order, then a count of output models
        // and the models themselves, then the attribute list.
        templateData.BeforeBuildScript = stream.ReadScriptFunction(metadata.StorageVersion);
        templateData.AfterBuildScript = stream.ReadScriptFunction(metadata.StorageVersion);
        templateData.RebuildProcessableTreeScript = stream.ReadScriptFunction(metadata.StorageVersion);

        var count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
            templateData.OutputModels.Add(ReadOutputModel(stream, metadata));

        ReadAttributes(stream, templateData.Attributes, metadata);
        return templateData;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private OutputModel ReadOutputModel(Stream stream, DocumentMetadata metadata)
    {
        // Initializer members run in the order written, so this order is the on-disk order: GUID,
        // name, numerator, then six scripts.
        var outputModel = new OutputModel
        {
            Id = new Guid(stream.ReadBytes(16)),
            Name = stream.ReadString(true),
            Numerator = ReadNumerator(stream, metadata),
            BeforeFillDataLayerScript = stream.ReadScriptFunction(metadata.StorageVersion),
            AfterFillDataLayerScript = stream.ReadScriptFunction(metadata.StorageVersion),
            BeforeObjectProcessingScript = stream.ReadScriptFunction(metadata.StorageVersion),
            AfterObjectProcessingScript = stream.ReadScriptFunction(metadata.StorageVersion),
            BeforeOutputObjectScript = stream.ReadScriptFunction(metadata.StorageVersion),
            AfterOutputObjectScript = stream.ReadScriptFunction(metadata.StorageVersion)
        };

        // The two fill-report-table scripts exist only from this storage version on; older data
        // goes straight to the next field.
        if (metadata.StorageVersion >= Globals.StorageVersion_AddedFillReportTableScriptsToOutputModel)
        {
            outputModel.BeforeFillReportTableScript = stream.ReadScriptFunction(metadata.StorageVersion);
            outputModel.AfterFillReportTableScript = stream.ReadScriptFunction(metadata.StorageVersion);
        }
        
        // The row scripts follow the table scripts and have their own, separate version threshold.
        if (metadata.StorageVersion >= Globals.StorageVersion_AddedFillReportTableRowScriptsToOutputModel)
        {
            outputModel.BeforeFillReportTableRowScript = stream.ReadScriptFunction(metadata.StorageVersion);
            outputModel.AfterFillReportTableRowScript = stream.ReadScriptFunction(metadata.StorageVersion);
        }       

        // A count of sections is followed by the sections, then a count of output area GUIDs of 16
        // bytes each.
        var count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
            outputModel.Sections.Add(ReadOutputModelSection(stream, metadata));

        count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
            outputModel.OutputAreas.Add(new Guid(stream.ReadBytes(16)));

        return outputModel;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private OutputModelSection ReadOutputModelSection(Stream stream, DocumentMetadata metadata)
    {
        var section = new OutputModelSection
        {
            Expression = stream.ReadString(true),
            BeforeObjectProcessingScript = stream.ReadScriptFunction(metadata.StorageVersion),
            AfterObjectProcessingScript = stream.ReadScriptFunction(metadata.StorageVersion),
            IsUnbreakable = stream.ReadByte() != 0
        };

        // Versions before this one store two integers that are read and dropped here, so the
        // following tables still start at the right byte.
        if (metadata.StorageVersion < Globals.StorageVersion_DeletedEmptyLinesBeforAfter)
        {
            stream.ReadInt32(); //emptyLinesBefore
            stream.ReadInt32(); //emptyLinesAfter
        }

        // Each section holds two tables back to back, the main table first.
        section.MainTable = ReadOutputModelSectionTable(stream, metadata);
        section.AfterChildrenTable = ReadOutputModelSectionTable(stream, metadata);

        return section;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private OutputModelSectionTable ReadOutputModelSectionTable(Stream stream, DocumentMetadata metadata)
    {
        var table = new OutputModelSectionTable();
        // The column count precedes the row count, and cells follow row by row; for example 2
        // columns and 3 rows give 6 cell records.
        var columnCount = stream.ReadInt32();
        var rowCount = stream.ReadInt32();

        for (int i = 0; i < columnCount; ++i)
            table.Columns.Add(new OutputModelSectionTableColumn());

        // Holds the wrap flag of the current cell in older data, where it sits in the cell record
        // before the skip flag rather than inside the text parameters.
        var wrapText = true;
        for (int i = 0; i < rowCount; ++i)
        {
            table.Rows.Add(new OutputModelSectionTableRow());
            List<OutputModelSectionTableCell> cells = new();

            for (int j = 0; j < columnCount; ++j)
            {
                var cell = new OutputModelSectionTableCell
                {
                    ColumnSpan = stream.ReadInt32(),
                    IsMerged = stream.ReadByte() == 1,
                    Expression = stream.ReadString(true)
                };

                if (metadata.StorageVersion < Globals.StorageVersion_WrapTextAdded)
                    wrapText = stream.ReadByte() == 0;
 
                cell.SkipIfLineIsEmpty = stream.ReadByte() != 0;
                cell.ImageParameters = ReadImageParameters(stream);
                cell.TextParameters = ReadTextParameters(stream, metadata);
                if (metadata.StorageVersion < Globals.StorageVersion_WrapTextAdded)
                    cell.TextParameters.WrapText = wrapText;
                cell.FillScript = stream.ReadScriptFunction(metadata.StorageVersion);

                cells.Add(cell);
            }
            table.Cells.Add(cells);
        }

        // Multiplier settings for all rows come after every cell of the table, one record per row
        // in row order.
        foreach (var row in table.Rows)
            row.MultiplierSettings = ReadRowMultiplierSettings(stream, metadata);

        return table;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private OutputModelRowMultiplierSettings ReadRowMultiplierSettings(Stream stream, DocumentMetadata metadata)
    {
        return new OutputModelRowMultiplierSettings
        {
            ValueType = (RowMultiplierValueType)stream.ReadInt32(),
            Value = stream.ReadInt32(),
            AttributeName = Welletec.Extensions.StreamExtensions.ReadString(stream),
            Script = stream.ReadScriptFunction(metadata.StorageVersion)
        };
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private Page ReadPage(Stream stream, DocumentMetadata metadata)
    {
        // A page starts with its GUID, width and height, then attributes and elements; an optional
        // template block follows.
        var page = new Page
        {
            Id = new Guid(stream.ReadBytes(16)),
            Width = stream.ReadDouble(),
            Height = stream.ReadDouble()
        };
        ReadAttributes(stream, page.Attributes, metadata);
        ReadPageElements(stream, page.Elements, metadata);

        // A non-zero flag byte marks the template block: base report GUID and name, page index,
        // two scripts and its attributes.
        if (stream.ReadByte() != 0)
        {
            page.TemplateData = new();
            page.TemplateData.BaseReportId = new Guid(stream.ReadBytes(16));
            page.TemplateData.BaseReport = stream.ReadString(true);
            page.TemplateData.BaseReportPageIndex = stream.ReadInt32();
            page.TemplateData.BeforeFillScript = stream.ReadScriptFunction(metadata.StorageVersion);
            page.TemplateData.AfterFillScript = stream.ReadScriptFunction(metadata.StorageVersion);
            ReadAttributes(stream, page.TemplateData.Attributes, metadata);
        }

        return page;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private void ReadPageElements(Stream stream, List<PageElement> elements, DocumentMetadata metadata) 
    {
        // Every element starts with a shared header: GUID, name and type byte; the fields that
        // follow depend on the type.
        var count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            var id = new Guid(stream.ReadBytes(16));
            var name = stream.ReadString(true);
            var type = (PageElementType)stream.ReadByte();

            switch (type)
            {
            case PageElementType.Line:
                // Common fields follow in this order: fixed flag, begin point, end point and a
                // 64-bit z-order.
                var line = new Line
                {
                    Id = id,
                    Name = name,
                    Type = PageElementType.Line,
                    IsFixed = stream.ReadByte() == 1,
                    BeginPoint = ReadPoint(stream),
                    EndPoint = ReadPoint(stream),
                    ZOrder = stream.ReadInt64(),
                    Thickness = stream.ReadDouble(),
                    StartEdge = (LineEdge)stream.ReadByte(),
                    EndEdge = (LineEdge)stream.ReadByte()
                };
                // For lines, attributes come last, after thickness and both edge bytes.
                ReadAttributes(stream, line.Attributes, metadata);
                elements.Add(line);
                break;
            case PageElementType.Rectangle:
                var rectangle = new Rectangle
                {
                    Id = id,
                    Name = name,
                    Type = PageElementType.Rectangle,
                    IsFixed = stream.ReadByte() == 1,
                    BeginPoint = ReadPoint(stream),
                    EndPoint = ReadPoint(stream),
                    ZOrder = stream.ReadInt64(),
                    BorderThickness = ReadThickness(stream),
                    Padding = ReadThickness(stream),
                    Text = ReadText(stream, metadata),
                    Image = ReadImage(stream, metadata)
                };
                // Rectangle markers follow the image and come before the optional template block
                // and the element attributes.
                ReadMarkers(stream, rectangle.Markers);

                if (stream.ReadByte() != 0)
                {
                    rectangle.TemplateData = new();
                    rectangle.TemplateData.FillScriptFunction = stream.ReadScriptFunction(metadata.StorageVersion);
                    ReadAttributes(stream, rectangle.TemplateData.Attributes, metadata);
                }
                ReadAttributes(stream, rectangle.Attributes, metadata);
                elements.Add(rectangle);
                break;
            case PageElementType.Table:
                var table = new Welletec.Reports.DataModels.Table
                {
                    Id = id,
                    Name = name,
                    Type = PageElementType.Table,
                    IsFixed = stream.ReadByte() == 1,
                    BeginPoint = ReadPoint(stream),
                    EndPoint = ReadPoint(stream),
                    ZOrder = stream.ReadInt64()
                };
                // The table body comes before the element's attributes, so the attributes are read
                // after every cell.
                ReadTable(stream, table, metadata);
                ReadAttributes(stream, table.Attributes, metadata);
                elements.Add(table);
                break;
            case PageElementType.OutputArea:
                var outputArea = new OutputArea
                {
                    Id = id,
                    Name = name,
                    Type = PageElementType.OutputArea,
                    IsFixed = stream.ReadByte() == 1,
                    BeginPoint = ReadPoint(stream),
                    EndPoint = ReadPoint(stream),
                    ZOrder = stream.ReadInt64()
                };
                // An output area stores only column and row sizes after the common header, then
                // its attributes.
                ReadOutputArea(stream, outputArea);
                ReadAttributes(stream, outputArea.Attributes, metadata);
                elements.Add(outputArea);
                break;
            default: break;
            }
        }
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private void ReadOutputArea(Stream stream, OutputArea outputArea) 
    {
        // Each list is a count followed by that many doubles, columns first.
        var count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
            outputArea.Columns.Add(stream.ReadDouble());
                
        count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
            outputArea.Rows.Add(stream.ReadDouble());
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private void ReadTable(Stream stream, Welletec.Reports.DataModels.Table table, DocumentMetadata metadata) 
    {
        // Markers precede the column list only from this storage version on.
        if (metadata.StorageVersion >= Globals.StorageVersion_AddedMarkersToTable)
            ReadMarkers(stream, table.Markers);

        var column_count = stream.ReadInt32();
        for (int i = 0; i < column_count; ++i)
            table.Columns.Add(stream.ReadDouble());

        var row_count = stream.ReadInt32();
        for (int i = 0; i < row_count; ++i)
            table.Rows.Add(stream.ReadDouble());

        // Cells are read row by row, one per column, so the cell count is always row count times
        // column count, merged cells included.
        for (int i = 0; i < table.Rows.Count; ++i)
        {
            List<TableCell> row = new();

            for (int j = 0; j < table.Columns.Count; ++j)
                row.Add(ReadTableCell(stream, metadata));

            table.Cells.Add(row);
        }
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private TableCell ReadTableCell(Stream stream, DocumentMetadata metadata) 
    {
        // Position, span and merge fields come before both thicknesses, then the optional text and
        // image.
        var cell = new TableCell
        {
            Column = stream.ReadInt32(),
            ColumnSpan = stream.ReadInt32(),
            Row = stream.ReadInt32(),
            RowSpan = stream.ReadInt32(),
            IsMerged = stream.ReadByte() == 1,
            BorderThickness = ReadThickness(stream),
            Padding = ReadThickness(stream),
            Text = ReadText(stream, metadata),
            Image = ReadImage(stream, metadata)
        };
        // In cells, attributes come before markers, which is the reverse of rectangles.
        ReadAttributes(stream, cell.Attributes, metadata);
        ReadMarkers(stream, cell.Markers);

        // A non-zero byte introduces the cell's fill script and its template attributes.
        if (stream.ReadByte() != 0)
        {
            cell.TemplateData = new();
            cell.TemplateData.FillScriptFunction = stream.ReadScriptFunction(metadata.StorageVersion);
            ReadAttributes(stream, cell.TemplateData.Attributes, metadata);
        }
        return cell;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private void ReadAttributes(Stream stream, List<DataModels.Attribute> attributes, DocumentMetadata metadata)
    {
        // A count followed by that many attributes, each parsed according to the storage version.
        var count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
            attributes.Add(stream.ReadAttribute(metadata.StorageVersion));
    }

    private void ReadMarkers(Stream stream, List<string> markers)
    {
        // A count followed by that many strings.
        var count = stream.ReadInt32();
        for (int i = 0; i < count; ++i)
            markers.Add(Welletec.Extensions.StreamExtensions.ReadString(stream));
    }

    private Point ReadPoint(Stream stream)
    {
        // Two doubles, read in argument order.
        return new Point(stream.ReadDouble(), stream.ReadDouble());
    }

    private Thickness ReadThickness(Stream stream)
    {
        // Four doubles passed to the Thickness constructor in the order they are stored.
        return new Thickness(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
    }

    private Welletec.Reports.DataModels.ImageParameters ReadImageParameters(Stream stream)
    {
        // Three single-byte enums, then a four-double margin.
        return new Welletec.Reports.DataModels.ImageParameters
        {
            Stretch = (Stretch)stream.ReadByte(),
            HorizontalAlignment = (HorizontalAlignment)stream.ReadByte(),
            VerticalAlignment = (VerticalAlignment)stream.ReadByte(),
            Margin = ReadThickness(stream)
        };
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private Image ReadImage(Stream stream, DocumentMetadata metadata)
    {
        // A byte of 1 means an image record follows; any other value means no image and nothing
        // more is consumed.
        if (stream.ReadByte() != 1)
            return null;

        Image image = new() { FileName = stream.ReadString(true) }; 
        
        // From this version on, only a file id string is stored, pointing into the files
        // directory; a string that is not a GUID leaves FileId unset.
        if (metadata.StorageVersion >= Globals.StorageVersion_AddedUnpackingImageFilesToTemporaryFolder)
        {
            if (Guid.TryParse(stream.ReadString(true), out Guid fileId))
                image.FileId = fileId;
        }
        else
        {
            // Older versions embed the image bytes after a length prefix; a length of zero means
            // no bytes follow.
            var length = stream.ReadInt32();
            if (length != 0)
            {
                var buffer = stream.ReadBytes(length);

                // The bytes are always consumed to keep the stream aligned, but are registered
                // only while Read is running.
                if (_FilesManager is not null)
                    image.FileId = _FilesManager.Add(image.FileName, buffer);
            }
        }
        
        image.Parameters = ReadImageParameters(stream);
        return image;
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private Welletec.Reports.DataModels.TextParameters ReadTextParameters(Stream stream, DocumentMetadata metadata)
    {
        // The version check comes first, so for older versions no wrap byte is read and WrapText
        // is true.
        return new Welletec.Reports.DataModels.TextParameters
        {
            FontName = stream.ReadString(true),
            FontSize = stream.ReadDouble(),
            HorizontalAlignment = (HorizontalAlignment)stream.ReadByte(),
            VerticalAlignment = (VerticalAlignment)stream.ReadByte(),
            LineHeight = stream.ReadDouble(),
            Margin = ReadThickness(stream),
            Angle = stream.ReadDouble(),
            Color = stream.ReadUInt32(),
            IsBold = stream.ReadByte() == 1,
            IsItalic = stream.ReadByte() == 1,
            IsUnderline = stream.ReadByte() == 1,
            IsStrikethrough = stream.ReadByte() == 1,
            WrapText = metadata.StorageVersion < Globals.StorageVersion_WrapTextAdded || stream.ReadByte() == 1
        };
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private Welletec.Reports.DataModels.Text ReadText(Stream stream, DocumentMetadata metadata)
    {
        // A byte of 1 marks that a text value and its parameters follow.
        if (stream.ReadByte() != 1)
            return null;

        return new Welletec.Reports.DataModels.Text
        {
            Value = stream.ReadString(true),
            Parameters = ReadTextParameters(stream, metadata)
        };
    }

    /// <exception cref="UnsupportedEnvironmentException"></exception>
    private Welletec.Reports.DataModels.Numerator ReadNumerator(Stream stream, DocumentMetadata metadata)
    {
        // A flag byte, then four integers: start, increment, minimum digit count and column.
        var numerator = new Welletec.Reports.DataModels.Numerator
        {
            IsEnabled = stream.ReadByte() == 1,
            Start = stream.ReadInt32(),
            Increment = stream.ReadInt32(),
            DigitsMinCount = stream.ReadInt32(),
            Column =  stream.ReadInt32()
        };

        // Each of the two trailing flag bytes is present only from its own storage version on.
        if (metadata.StorageVersion >= Globals.StorageVersion_AddedServiceSymbolSetting)
            numerator.UseServiceSymbolOnFollowingLines = stream.ReadByte() == 1;

        if (metadata.StorageVersion >= Globals.StorageVersion_AddedEndToEndNumberingToOutputModel)
            numerator.IsTablesEndToEndNumberingEnabled = stream.ReadByte() == 1;
        
        return numerator;
    }
}
