/*
 * Reads a report stored as a compound file through OpenMcdf and turns it into document models.
 * ReadOldDocument loads the "inherited" stream, the "doc_data" stream and every "page_" storage
 * into memory streams, then reads each one field by field in a fixed order. Fields that later
 * format versions added are read only when the stored version reaches the matching RVERS_
 * threshold. Read hands the result to V7ToV9Converter, while ReadDescription reads only the header
 * fields. ReadPage, ReadPageItem and the Read* helpers all advance one shared stream position, so
 * each helper must consume exactly the bytes its element occupies. Text values then pass through
 * InsertDeviationsParenthesis and the nested SymbolsConverter, which remaps characters run by run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OpenMcdf;
using Welletec.Extensions;
using Welletec.Reports.DataModels;
using Attribute = Welletec.Reports.DataModels.Attribute;

namespace Welletec.Reports.IO
{
    using DataModelsV7;


    /// <summary>
    /// Each stream is loaded whole with GetData into a MemoryStream before parsing. Repository and
    /// IsDisposed are inherited from DocumentReaderBase and used by the public entry points.
    /// </summary>
    internal class CompoundFileReader : DocumentReaderBase<RootStorage>
    {
        #region Constants

        #region Версии записи отчета

        /// <summary>
        /// Each constant is the first stored version that carries the field named in its comment.
        /// Every check compares with &gt;= (or &lt; for the older layout), so a file at version N
        /// gets every field whose threshold is N or lower. Some checks use the literals 1 and 4,
        /// which equal RVERS_INDENT and RVERS_NAMES.
        /// </summary>
        private const int RVERS_BASE = 0;        // Базовый формат данных
        private const int RVERS_INDENT = 1;      // Вставка отступов
        private const int RVERS_BEFORECHLD = 2;  // Вставка расчета группы для подчиненной информации
        private const int RVERS_TEXTANGLE = 3;   // Поддержка разворота текста
        private const int RVERS_NAMES = 4;       // Возможность присвоить графическому элементу имя
        private const int RVERS_CELLJOIN = 5;    // Возможность объединить ячейки таблицы
        private const int RVERS_SUBSTSTART = 6;  // Возможность использования скриптов для группы и итогов
        private const int RVERS_MULTIANNOT = 7;  // Возможность привязать аннотации к нескольким объектам
        private const int RVERS_FIXED = 8;       // Возможность зафиксировать элемент на странице
        private const int RVERS_COLOR = 9;       // Расширение цветовой палитры
        private const int RVERS_GOST = 10;       // Идентификация отчета как ГОСТ
        private const int RVERS_BLOCKANGLE = 11; // Поворот поля произвольного текста
        private const int RVERS_LINES = 12;      // Расширение данных вставки
        private const int RVERS_ANNOTCELL = 13;  // Анкоровка аннотации к ячейке
        private const int RVERS_ARROWS = 14;     // Стрелки на линиях
        private const int RVERS_BUILDERDATA = 15; // Ручные редакторы
        private const int RVERS_PARSEITEMS = 16; // Авторазбор данных страницы
        private const int RVERS_PAGEMAINOBJ = 17; // Главный объект страницы
        private const int RVERS_DENYCARRY = 18;  // Запрет переноса области
        private const int RVERS_TEMPLID = 19;    // Уникальный идентификатор шаблона отчета
        private const int RVERS_ATTRCOMPLEX = 20; // Расширение колонки вставки
        private const int RVERS_CLSUNBREAK = 21; // Признак не разрывности группы
        private const int RVERS_NAVINFO = 22; // Поля навигационной структуры
        private const int RVERS_ANNOTMLN = 23; // Многострочные аннотации
        private const int RVERS_NEWANNOT = 24;  // Изменения позиции аннотаций (anchor-point)
        private const int RVERS_EXPAND = 25; // Разворачиваемость типов
        private const int RVERS_VRPLINK = 26; // Ссылка на разработку VRP_Processing
        private const int RVERS_SUBSTEND = 27; // Скрипт ПОСЛЕ группы

        /// <summary>
        /// No upper bound is enforced: a stored version above this value still reads, taking every
        /// optional field shown here.
        /// </summary>
        private const int RVERS_CURRENT = RVERS_SUBSTEND;	// Текущая версия

        #endregion Версии записи отчета

        #endregion Constants


        #region Constructors

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="repository">Репозиторий с данными отчета</param>
        public CompoundFileReader(RootStorage repository)
            : base(repository) { }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// Parses the whole report into the older model first, then converts it. Both steps see the
        /// same version-gated data.
        /// </summary>
        public override DataModels.Document Read()
        {
            // The check runs before any access to Repository, so a disposed reader fails fast
            // instead of touching a released storage.
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            var v7Document = ReadOldDocument();
            // Only top-level page items are inspected; children inside a Group are not. A Table
            // counts as having builder data when any of its cells does, because ReadPageItem
            // raises the table flag. Example: a page holding only Lines and Rects, with both
            // document scripts empty, leaves log false.
            bool log = !string.IsNullOrEmpty(v7Document.BeforeBuildScript) ||
                        !string.IsNullOrEmpty(v7Document.AfterBuildScript) ||
                        v7Document.Pages.Any(page => page.Items.Any(pageItem => pageItem.HasBuilderData) ||
                                                     page.Items.Any(pageItem => pageItem is SubstitutionsBlock));
            // The negated flag is passed, so the converter gets true only when no build script, no
            // builder data and no SubstitutionsBlock was found.
            return V7ToV9Converter.ConvertDocument(v7Document, !log);
        }

        /// <summary>
        /// Reads only the leading header of "doc_data", in the same field order as ReadOldDocument.
        /// It does not visit pages or parse the parameters XML.
        /// </summary>
        public override DataModels.DocumentDescription ReadDescription()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            var result = new DataModels.DocumentDescription();

            // Чтение данных доклада
            var docData = Repository.GetStream("doc_data");
            // Without a "doc_data" stream the method returns a description with no attributes, and
            // Type and Name keep their defaults; no exception is thrown here.
            if (docData is not null)
            {
                var stream = new MemoryStream(docData.GetData());
                // The optional fields below are read only when the stored version contains them,
                // as in ReadOldDocument.
                int version = stream.ReadInt32();  // версия

                // Object initializers evaluate their stream reads in the order the Add calls
                // appear. Moving any of these lines changes which stored field lands in which
                // attribute.
                result.Attributes.Add(new DataModels.Attribute { Name = "IsOperational", ValueType = AttributeValueType.Boolean, Value = stream.ReadUInt16() != 0, IsReadOnly = true, IsSystem = true });
                string beforeBuildScript = stream.ReadString();
                string afterBuildScript = stream.ReadString();
                // The parameters string is consumed only to move the position past it to the Code
                // field.
                _ = stream.ReadString();  // parameters
                // Example: both scripts empty gives Static; a non-empty before-build or
                // after-build script gives Report.
                bool isStatic = string.IsNullOrEmpty(beforeBuildScript) && string.IsNullOrEmpty(afterBuildScript);


                result.Type = isStatic ? DocumentType.Static : DocumentType.Report;

                result.Attributes.Add(new DataModels.Attribute { Name = "Code", ValueType = AttributeValueType.String, Value = stream.ReadString(), IsReadOnly = true, IsSystem = true });
                result.Name = stream.ReadString();
                result.Attributes.Add(new DataModels.Attribute { Name = "Type", ValueType = AttributeValueType.String, Value = stream.ReadString(), IsReadOnly = true, IsSystem = true });
                // Files below RVERS_GOST (10) hold no bytes for Standard and Form. For those files
                // the ternary yields an empty string without reading, which keeps the later fields
                // aligned.
                result.Attributes.Add(new DataModels.Attribute { Name = "Standard", ValueType = AttributeValueType.String, Value = version >= RVERS_GOST ? stream.ReadString() : string.Empty, IsReadOnly = true, IsSystem = true });
                result.Attributes.Add(new DataModels.Attribute { Name = "Form", ValueType = AttributeValueType.String, Value = version >= RVERS_GOST ? stream.ReadString() : string.Empty, IsReadOnly = true, IsSystem = true });
                // For versions below 19, ExternalId is left unset.
                if (version >= RVERS_TEMPLID)
                {
                    result.ExternalId = stream.ReadString();
                }

                // The || short-circuits, so versions below 25 consume no bytes and get true.
                // Example: at version 27 a stored ushort 0 gives false, and any other value gives
                // true.
                result.Attributes.Add(new DataModels.Attribute { Name = "Expandtypes", ValueType = AttributeValueType.Boolean, Value = version < RVERS_EXPAND || stream.ReadUInt16() != 0, IsReadOnly = true, IsSystem = true });

                stream.Close();
            }

            return result;
        }

        /// <summary>
        /// Builds the older document model: header fields from "doc_data", then one Page for each
        /// page storage. The same version number drives every page and item read.
        /// </summary>
        internal Document ReadOldDocument()
        {
            var report = new Document();
            // Чтение данных наследования
            var inheritanceData = Repository.GetStream("inherited");
            // Both the "inherited" and "doc_data" streams are required; a missing one raises
            // FormatException with a resource message.
            if (inheritanceData is null)
            {
                throw new FormatException(Resources.InheritanceDataNotFound);
            }

            var stream = new MemoryStream(inheritanceData.GetData());
            var inheritance = new List<Tuple<string, int>>();
            // Each inheritance entry is a string followed by an int32. ReadCount rejects a count
            // larger than the bytes remaining.
            int count = ReadCount(stream);
            for (int index = 0; index < count; index++)
            {
                string source = stream.ReadString();
                int sourceVersion = stream.ReadInt32();
                var item = new Tuple<string, int>(source, sourceVersion);
                inheritance.Add(item);
            }

            stream.Close();

            // Чтение данных отчета
            var docData = Repository.GetStream("doc_data");
            if (docData is null)
            {
                throw new FormatException(Resources.DocumentDataNotFound);
            }

            stream = new MemoryStream(docData.GetData());
            // The version is the first int32 of "doc_data". It is passed down to ReadPage and to
            // every item reader.
            int version = stream.ReadInt32();

            report.IsOperational = stream.ReadUInt16() != 0;
            report.BeforeBuildScript = stream.ReadString();
            report.AfterBuildScript = stream.ReadString();
            // The parameters field is XML that becomes report attributes. A malformed value adds
            // nothing, or only the attributes parsed before the failure.
            ParseParameters(stream.ReadString(), report.Attributes);
            report.Code = stream.ReadString();
            report.Name = stream.ReadString();
            report.Type = stream.ReadString();

            // Standart and Form exist only from RVERS_GOST onward. Older files leave them unset.
            if (version >= RVERS_GOST)
            {
                report.Standart = stream.ReadString();
                report.Form = stream.ReadString();
            }

            if (version >= RVERS_TEMPLID)
            {
                report.ExternalId = stream.ReadString();
            }

            // Same rule as in ReadDescription: newer files store the flag, and older ones default
            // it to true.
            if (version >= RVERS_EXPAND)
            {
                report.ExpandTypes = stream.ReadUInt16() != 0;
            }
            else
            {
                report.ExpandTypes = true;
            }

            // Чтение данных страниц
            stream.Close();
            // Pages are appended in the order the entries are visited. No sorting by page number
            // happens here.
            Repository.VisitEntries(
                (EntryInfo item) =>
                {
                    // Only storages whose names start with "page_" become pages. Streams and other
                    // storages at the root are ignored.
                    if (item.Type == EntryType.Storage && item.Name.StartsWith("page_"))
                    {
                        var page = this.ReadPage(Repository.OpenStorage(item.Name), version);
                        // The document flag can only turn a page's flag on. A page stored as
                        // operational stays operational even when the document flag is off.
                        if (report.IsOperational)
                        {
                            page.IsOperational = true;
                        }

                        report.Pages.Add(page);
                    }

                }, false);

            return report;
        }

        /// <summary>
        /// Reads the "page_data" stream (header, areas, custom data, trailing fields), then the
        /// "items_data" stream (the graphic items).
        /// </summary>
        private Page ReadPage(Storage storage, int version)
        {
            GC.Collect();
            var page = new Page();

            // Чтение общих данных
            var pageData = storage.GetStream("page_data");
            // Both "page_data" and "items_data" must exist. Either one missing raises
            // FormatException with the same PageDataNotFound message.
            if (pageData is null)
            {
                throw new FormatException(Resources.PageDataNotFound);
            }

            var stream = new MemoryStream(pageData.GetData());

            // The header is a fixed sequence with no version gates: two int32 sizes, strings and
            // int32 indexes, in exactly this order.
            page.Width = stream.ReadInt32();
            page.Height = stream.ReadInt32();
            page.BaseReport = stream.ReadString();
            page.BaseReportPageIndex = stream.ReadInt32();
            page.BeforeBuildScript = stream.ReadString();
            page.AfterBuildScript = stream.ReadString();
            page.TemplateId = stream.ReadString();
            page.TemplateName = stream.ReadString();
            page.PageStatus = stream.ReadInt32();
            page.TemplatePageIndex = stream.ReadInt32();

            {
                // Each area is four doubles (left, top, right, bottom), 32 bytes in all, decoded
                // by BitConverter in the machine's byte order.
                int count = ReadCount(stream);
                for (int index = 0; index < count; index++)
                {
                    var area = new Area();
                    area.Left = BitConverter.ToDouble(stream.ReadBytes(8), 0);
                    area.Top = BitConverter.ToDouble(stream.ReadBytes(8), 0);
                    area.Right = BitConverter.ToDouble(stream.ReadBytes(8), 0);
                    area.Bottom = BitConverter.ToDouble(stream.ReadBytes(8), 0);
                    page.Areas.Add(area);
                }
            }

            {
                // Each custom data entry is a 16-byte Guid key, a ushort type tag and a payload
                // whose form depends on the tag.
                int count = ReadCount(stream);
                for (int index = 0; index < count; index++)
                {
                    var key = new Guid(stream.ReadBytes(16));
                    object value;
                    ushort variantType = stream.ReadUInt16();
                    // Tags 13 and 9 carry a uint32 byte length and raw bytes, which are kept as a
                    // byte array. Every other tag is handed to the ReadVariant extension.
                    if (variantType == 13 || variantType == 9)
                    {
                        uint length = stream.ReadUInt32();
                        // The length is checked against the bytes left. Example: with 100 bytes
                        // remaining, a length of 120 raises FormatException, and a length of 0
                        // yields an empty array.
                        if (length > stream.Length - stream.Position)
                        {
                            throw new FormatException();
                        }

                        if (length > 0)
                        {
                            value = stream.ReadBytes((int)length);
                        }
                        else
                        {
                            value = new byte[0];
                        }
                    }
                    else
                    {
                        value = stream.ReadVariant();
                    }

                    // For a repeated Guid the first value wins. Later values are still read, so
                    // the position stays correct.
                    if (!page.CustomData.ContainsKey(key))
                    {
                        page.CustomData.Add(key, value);
                    }
                }
            }

            // Four more fields follow the custom data block and are read unconditionally.
            page.PageMainObjectId = stream.ReadString();
            page.IsOperational = stream.ReadUInt16() != 0;
            page.TemplateCaption = stream.ReadString();
            page.PageMainObjectName = stream.ReadString();

            stream.Close();

            var itemsData = storage.GetStream("items_data");
            if (itemsData is null)
            {
                throw new FormatException(Resources.PageDataNotFound);
            }

            stream = new MemoryStream(itemsData.GetData());

            // Чтение элементов отчета
            {
                // Each item record is an int32 type, a uint32 length, then the body. Known types
                // parse their body by layout and ignore the length.
                int count = ReadCount(stream);
                for (int index = 0; index < count; index++)
                {
                    var type = (GraphicElementType)stream.ReadInt32();
                    uint length = stream.ReadUInt32();
                    var item = this.ReadPageItem(type, stream, version);
                    if (item is not null)
                    {
                        page.Items.Add(item);
                    }
                    else
                    {
                        // ReadPageItem returns null only from its default branch, before reading
                        // anything. Seeking length bytes from the current position therefore lands
                        // on the next record.
                        stream.Seek(length, SeekOrigin.Current);
                    }
                }
            }

            stream.Close();

            return page;
        }

        /// <summary>
        /// Every known branch first reads the common header with ReadGraphicsElement, then its own
        /// fields in stored order. Unknown types return null without consuming bytes.
        /// </summary>
        private GraphicElement ReadPageItem(GraphicElementType type, Stream stream, int version)
        {
            switch (type)
            {
                case GraphicElementType.Line:
                    var line = new Line();
                    this.ReadGraphicsElement(stream, line, version);

                    // The end point is stored as two doubles, X then Y, and follows the common
                    // header directly.
                    line.EndPoint = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));
                    // Arrow end styles exist only from version 14. Older lines keep their default
                    // edges.
                    if (version >= RVERS_ARROWS)
                    {
                        line.StartEdge = (LineEdge)stream.ReadInt32();
                        line.EndEdge = (LineEdge)stream.ReadInt32();
                    }

                    return line;

                case GraphicElementType.Rect:
                    var rect = new Rect();
                    this.ReadGraphicsElement(stream, rect, version);

                    rect.EndPoint = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));
                    // A rectangle carries one text block, read with ReadText right after its end
                    // point.
                    this.ReadText(stream, rect.Text);

                    return rect;

                case GraphicElementType.Table:
                    var table = new Table();
                    this.ReadGraphicsElement(stream, table, version);

                    // Below version 4 the borders value is a ushort flag turned into 0 or 1; from
                    // version 4 it is an int32 kept as is. Example: an old stored value of 5
                    // becomes 1.
                    if (version < 4)
                    {
                        table.Borders = stream.ReadUInt16() != 0 ? 1 : 0;
                    }
                    else
                    {
                        table.Borders = stream.ReadInt32();
                    }

                    {
                        // Column widths, then row heights: each is a count followed by one double
                        // per entry.
                        int count = ReadCount(stream);
                        for (int index = 0; index < count; index++)
                        {
                            table.Columns.Add(BitConverter.ToDouble(stream.ReadBytes(8), 0));
                        }
                    }

                    {
                        int count = ReadCount(stream);
                        for (int index = 0; index < count; index++)
                        {
                            table.Rows.Add(BitConverter.ToDouble(stream.ReadBytes(8), 0));
                        }
                    }

                    {
                        int count = ReadCount(stream);
                        for (int index = 0; index < count; index++)
                        {
                            var cell = new TableCell();
                            // Before RVERS_CELLJOIN (5), cells cannot span, so only the start cell
                            // is stored. Example: column 2, row 3 gives an end of column 2, row 3.
                            if (version < RVERS_CELLJOIN)
                            {
                                cell.Column = stream.ReadInt32();
                                cell.Row = stream.ReadInt32();
                                cell.EndColumn = cell.Column;
                                cell.EndRow = cell.Row;
                            }
                            else
                            {
                                cell.Column = stream.ReadInt32();
                                cell.Row = stream.ReadInt32();
                                cell.EndColumn = stream.ReadInt32();
                                cell.EndRow = stream.ReadInt32();
                            }

                            this.ReadText(stream, cell.Text);

                            // Old files store the four border widths as 4-byte floats (16 bytes);
                            // newer ones use doubles (32 bytes). Reading the wrong size would
                            // misalign every cell after this one.
                            if (version < RVERS_CELLJOIN)
                            {
                                // Неполные грани
                                cell.BorderThickness = new Thickness(BitConverter.ToSingle(stream.ReadBytes(4), 0),
                                                                     BitConverter.ToSingle(stream.ReadBytes(4), 0),
                                                                     BitConverter.ToSingle(stream.ReadBytes(4), 0),
                                                                     BitConverter.ToSingle(stream.ReadBytes(4), 0));
                            }
                            else
                            {
                                cell.BorderThickness = new Thickness(BitConverter.ToDouble(stream.ReadBytes(8), 0),
                                                                     BitConverter.ToDouble(stream.ReadBytes(8), 0),
                                                                     BitConverter.ToDouble(stream.ReadBytes(8), 0),
                                                                     BitConverter.ToDouble(stream.ReadBytes(8), 0));
                            }

                            cell.DataSource.FirstSource = stream.ReadString();
                            cell.DataSource.NextSource = stream.ReadString();

                            // The stored flag is inverted: zero means builder data follows, and
                            // any other value means none.
                            cell.HasBuilderData = stream.ReadUInt16() == 0;
                            if (cell.HasBuilderData)
                            {
                                this.ReadElementBuilderData(stream, cell.BuilderData);
                                // Raising the table flag lets Read detect builder data held only
                                // inside cells.
                                if (!table.HasBuilderData)
                                {
                                    table.HasBuilderData = true;
                                }
                            }

                            table.Cells.Add(cell);
                        }
                    }

                    return table;

                case GraphicElementType.TextBlock:
                    var textblock = new TextBlock();
                    this.ReadGraphicsElement(stream, textblock, version);

                    textblock.EndPoint = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));

                    textblock.LineHeight = BitConverter.ToDouble(stream.ReadBytes(8), 0);

                    {
                        // Codes: 1 Right, 2 Center, 3 Stretch; any other value, including 0,
                        // becomes Left.
                        int alignment = stream.ReadInt32();
                        switch (alignment)   // (выравнивание текста блока совпадает с выравниванием текста линии)
                        {
                            case 1:
                                textblock.HorizontalAlignment = HorizontalAlignment.Right;
                                break;
                            case 2:
                                textblock.HorizontalAlignment = HorizontalAlignment.Center;
                                break;
                            case 3:
                                textblock.HorizontalAlignment = HorizontalAlignment.Stretch;
                                break;
                            default:
                                textblock.HorizontalAlignment = HorizontalAlignment.Left;
                                break;
                        }
                    }

                    // Stored order: color, value, font, then the line list. Reading any of them
                    // out of order shifts every later field.
                    textblock.Text.Parameters.Color = this.ReadColor(stream);

                    textblock.Text.Value = stream.ReadString();
                    this.ReadFont(stream, textblock.Text);

                    {
                        int count = ReadCount(stream);
                        // After the loop, the block text takes the alignment of the last line
                        // read. With zero lines it keeps its defaults.
                        for (int index = 0; index < count; index++)
                        {
                            var textLine = new DataModels.Text();
                            this.ReadText(stream, textLine);

                            textblock.TextLines.Add(textLine);

                            textblock.Text.Parameters.HorizontalAlignment = textLine.Parameters.HorizontalAlignment;
                            textblock.Text.Parameters.VerticalAlignment = textLine.Parameters.VerticalAlignment;
                        }
                    }

                    // Version 1 is RVERS_INDENT; files at version 0 have no left padding field.
                    if (version >= 1)
                    {
                        textblock.LeftPadding = BitConverter.ToDouble(stream.ReadBytes(8), 0);
                    }

                    // The rectangle adjustment needs the angle, so it runs only when the angle
                    // field exists and has just been read.
                    if (version >= RVERS_BLOCKANGLE)   // Разворотный текст в поле произвольного текста добавлен позже
                    {
                        textblock.Text.Parameters.Angle = BitConverter.ToDouble(stream.ReadBytes(8), 0);
                        this.AjustRotatedTextBlockRectangle(textblock);
                    }

                    return textblock;

                case GraphicElementType.Image:
                    var image = new Image();
                    this.ReadGraphicsElement(stream, image, version);

                    image.EndPoint = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));

                    // Codes: 0 centered without stretch, 1 fill, 2 uniform, 3 uniform-to-fill. Any
                    // other value is treated like 0.
                    switch (stream.ReadInt32())
                    {
                        case 0:
                            image.HorizontalAlignment = HorizontalAlignment.Center;
                            image.VerticalAlignment = VerticalAlignment.Center;
                            image.Stretch = Stretch.None;
                            break;
                        case 1:
                            image.HorizontalAlignment = HorizontalAlignment.Stretch;
                            image.VerticalAlignment = VerticalAlignment.Stretch;
                            image.Stretch = Stretch.Fill;
                            break;
                        case 2:
                            image.HorizontalAlignment = HorizontalAlignment.Stretch;
                            image.VerticalAlignment = VerticalAlignment.Stretch;
                            image.Stretch = Stretch.Uniform;
                            break;
                        case 3:
                            image.HorizontalAlignment = HorizontalAlignment.Center;
                            image.VerticalAlignment = VerticalAlignment.Center;
                            image.Stretch = Stretch.UniformToFill;
                            break;
                        default:
                            image.HorizontalAlignment = HorizontalAlignment.Center;
                            image.VerticalAlignment = VerticalAlignment.Center;
                            image.Stretch = Stretch.None;
                            break;
                    }

                    // A nonzero byte marks embedded content: a file name, then a byte count
                    // checked by ReadCount, then the bytes. A count of 0 leaves Content unset.
                    if (stream.ReadByte() != 0)
                    {
                        image.FileName = stream.ReadString();
                        int length = ReadCount(stream);
                        if (length != 0)
                        {
                            image.Content = stream.ReadBytes(length);
                        }
                    }

                    return image;

                case GraphicElementType.SubstitutionsBlock:
                    var block = new SubstitutionsBlock();
                    this.ReadGraphicsElement(stream, block, version);

                    block.EndPoint = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));

                    {
                        // Each class is read by ReadSubstDataSourcesGroup, which applies its own
                        // version gates to the fields it reads.
                        int count = ReadCount(stream);
                        for (int index = 0; index < count; index++)
                        {
                            var substitutionsClass = new SubstitutionsClass();
                            this.ReadSubstDataSourcesGroup(stream, substitutionsClass, version);
                            block.Classes.Add(substitutionsClass);
                        }
                    }

                    // Version 4 equals RVERS_NAMES; the output table name exists only from that
                    // version onward.
                    if (version >= 4)   // Поле вывода отчета
                    {
                        block.TableName = stream.ReadString();
                    }

                    if (version >= RVERS_SUBSTSTART)   // Скрипт ДО группы
                    {
                        block.BeforeFillScript = stream.ReadString();
                    }

                    // The after-fill script appears only from RVERS_SUBSTEND (27), the highest
                    // threshold.
                    if (version >= RVERS_SUBSTEND)   //Скрипт ПОСЛЕ группы
                    {
                        block.AfterFillScript = stream.ReadString();
                    }

                    return block;

                case GraphicElementType.Annotation:  // Аннотация
                    var note = new Annotation();
                    this.ReadGraphicsElement(stream, note, version);

                    if (type != GraphicElementType.Annotation && version < RVERS_ANNOTMLN)
                    {
                        _ = BitConverter.ToDouble(stream.ReadBytes(8), 0);  // EndPoint.X
                        _ = BitConverter.ToDouble(stream.ReadBytes(8), 0);  // EndPoint.Y
                    }

                    // The linked element is a 16-byte Guid read directly after the common header.
                    note.AnnotationParams.LinkedElementId = new Guid(stream.ReadBytes(16));

                    if (type == GraphicElementType.Annotation || version >= RVERS_ANNOTMLN) // Многострочный текст появился позже
                    {
                        note.Value = stream.ReadString();
                    }
                    else
                    {
                        var text = new DataModels.Text();  // Multiline
                        this.ReadText(stream, text);

                        note.Value = text.Value;
                    }

                    // The anchor point exists only from version 13; older annotations keep the
                    // default point.
                    if (version >= RVERS_ANNOTCELL) // Точка привязки есть только начиная с этой версии
                    {
                        note.AnnotationParams.LinkedElementPoint = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));
                    }

                    // Type is set explicitly, replacing whatever type value ReadGraphicsElement
                    // read from the element header.
                    note.Type = GraphicElementType.Annotation;
                    return note;

                case GraphicElementType.Group:
                    var group = new DataModelsV7.Group();
                    this.ReadGraphicsElement(stream, group, version);

                    {
                        // Children use the same type-and-length framing as page items. Nested
                        // groups recurse, and unknown children are skipped by their length.
                        int count = ReadCount(stream);
                        for (int index = 0; index < count; index++)
                        {
                            var childType = (GraphicElementType)stream.ReadInt32();
                            uint length = stream.ReadUInt32();
                            var item = this.ReadPageItem(childType, stream, version);
                            if (item is not null)
                            {
                                group.Items.Add(item);
                            }
                            else
                            {
                                stream.Seek(length, SeekOrigin.Current);
                            }
                        }
                    }

                    return group;

                // Returning null tells both callers to skip the record by its stored length.
                default: // Этот случай не должен произойти, если формат файла не нарушен
                    return null;
            }
        }

        /// <summary>
        /// Reads the header shared by every item type, in this stored order: type, id, begin point,
        /// z-order, border color, thickness, data sources, builder data, then name and fixed flag
        /// by version.
        /// </summary>
        private void ReadGraphicsElement(Stream stream, GraphicElement element, int version)
        {
            // The body repeats the type already read by the caller. This copy is what ends up in
            // element.Type.
            element.Type = (GraphicElementType)stream.ReadInt32();

            element.Id = new Guid(stream.ReadBytes(16));

            element.BeginPoint = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));

            element.ZOrder = stream.ReadInt32();

            // The border color is consumed but not kept. Thickness is a 4-byte float, unlike the
            // double coordinates.
            _ = stream.ReadInt32(); // BorderColor
            element.Thickness = BitConverter.ToSingle(stream.ReadBytes(4), 0); // Thickness

            // Versions below RVERS_NEWANNOT (24) carry one extra ushort, which is skipped.
            if (version < RVERS_NEWANNOT)
            {
                _ = stream.ReadUInt16();  // TemplateProportional
            }

            element.DataSource.FirstSource = stream.ReadString();
            element.DataSource.NextSource = stream.ReadString();

            // Inverted like the table cell flag: a stored zero means builder data follows.
            element.HasBuilderData = stream.ReadUInt16() == 0;
            if (element.HasBuilderData)
            {
                this.ReadElementBuilderData(stream, element.BuilderData);
            }

            // The name exists from version 4 and the fixed flag from version 8. Older files leave
            // both at their defaults.
            if (version >= RVERS_NAMES)
            {
                element.Name = stream.ReadString();
            }

            if (version >= RVERS_FIXED)
            {
                element.IsFixed = stream.ReadUInt16() != 0;
            }
        }

        /// <summary>
        /// Reads one text block: an indent point, two alignment codes, the value, the font, the
        /// angle and the color, then adjusts alignment for quarter-turn angles.
        /// </summary>
        private void ReadText(Stream stream, DataModels.Text text)
        {
            // The indent Y becomes the top or bottom margin and the indent X the left or right
            // margin, depending on the alignment codes that follow.
            var indent = new Point(BitConverter.ToDouble(stream.ReadBytes(8), 0), BitConverter.ToDouble(stream.ReadBytes(8), 0));

            // Codes: 1 Top, 2 Center, 3 Stretch, anything else Bottom. Center and Stretch set no
            // margin here, so Margin keeps its prior value.
            switch (stream.ReadInt32())
            {
                case 1:
                    text.Parameters.VerticalAlignment = VerticalAlignment.Top;
                    text.Parameters.Margin = new Thickness(0, indent.Y, 0, 0);
                    break;
                case 2:
                    text.Parameters.VerticalAlignment = VerticalAlignment.Center;
                    break;
                case 3:
                    text.Parameters.VerticalAlignment = VerticalAlignment.Stretch;
                    break;
                default:
                    text.Parameters.VerticalAlignment = VerticalAlignment.Bottom;
                    text.Parameters.Margin = new Thickness(0, 0, 0, indent.Y);
                    break;
            }

            // The horizontal step copies Top and Bottom from the margin set above. Example: indent
            // (5, 3) with both codes 0 gives Bottom and Left, with left margin 5 and bottom margin
            // 3.
            switch (stream.ReadInt32())
            {
                case 1:
                    text.Parameters.HorizontalAlignment = HorizontalAlignment.Right;
                    text.Parameters.Margin = new Thickness(0, text.Parameters.Margin.Top, indent.X, text.Parameters.Margin.Bottom);
                    break;
                case 2:
                    text.Parameters.HorizontalAlignment = HorizontalAlignment.Center;
                    break;
                case 3:
                    text.Parameters.HorizontalAlignment = HorizontalAlignment.Stretch;
                    break;
                default:
                    text.Parameters.HorizontalAlignment = HorizontalAlignment.Left;
                    text.Parameters.Margin = new Thickness(indent.X, text.Parameters.Margin.Top, 0, text.Parameters.Margin.Bottom);
                    break;
            }

            text.Value = stream.ReadString();

            // Parentheses are inserted before symbol conversion, so the tag search works on the
            // stored text.
            text.Value = InsertDeviationsParenthesis(text.Value);
            text.Value = SymbolsConverter.ConvertText(text.Value, true);

            this.ReadFont(stream, text);

            // The angle must be set before AdjustRotatedTextAlignment, which reads it.
            text.Parameters.Angle = BitConverter.ToDouble(stream.ReadBytes(8), 0);
            text.Parameters.Color = this.ReadColor(stream);

            AdjustRotatedTextAlignment(text);
        }

        /// <summary>
        /// Takes bits 16–23 as red, 8–15 as green and 0–7 as blue, then packs them with alpha 255
        /// in the byte order red, green, blue, alpha. Example on a little-endian machine: stored
        /// 0x00112233 returns 0xFF332211.
        /// </summary>
        private UInt32 ReadColor(Stream stream)
        {
            uint bgrColor = stream.ReadUInt32();
            byte alpha = 255;
            byte red = (byte)(bgrColor >> 16);
            byte green = (byte)(bgrColor >> 8);
            byte blue = (byte)(bgrColor);
            return (uint)BitConverter.ToInt32(new byte[] { red, green, blue, alpha }, 0);
        }

        /// <summary>
        /// Used before every counted list. A count above the bytes remaining raises
        /// FormatException; a negative count passes, and the loops that use it then run zero times.
        /// </summary>
        private static int ReadCount(Stream stream)
        {
            int count = stream.ReadInt32();
            if (count > stream.Length - stream.Position)
            {
                throw new FormatException();
            }

            return count;
        }

        /// <summary>
        /// Wraps the deviation tags that directly follow each closing accuracy tag in parentheses.
        /// Example:
        /// "&lt;!accuracy&gt;5&lt;/accuracy&gt;&lt;!udeflection&gt;+1&lt;/udeflection&gt;&lt;!ldeflection&gt;-1&lt;/ldeflection&gt;"
        /// becomes
        /// "&lt;!accuracy&gt;5&lt;/accuracy&gt;(&lt;!udeflection&gt;+1&lt;/udeflection&gt;&lt;!ldeflection&gt;-1&lt;/ldeflection&gt;)".
        /// </summary>
        private string InsertDeviationsParenthesis(string text)
        {
            // Text without the opening accuracy tag, or null or empty text, is returned unchanged.
            if (string.IsNullOrEmpty(text) || !text.Contains("<!accuracy>"))
            {
                return text;
            }

            int start = 0;
            while (true)
            {
                // The search starts at start each round, so text already processed is not scanned
                // again.
                start = text.IndexOf("</accuracy>", start, System.StringComparison.OrdinalIgnoreCase);
                if (start == -1)
                {
                    break;
                }

                start += "</accuracy>".Length;

                int end = 0;
                // At least one character beyond a full 14-character deviation tag must remain
                // after the closing accuracy tag; otherwise processing stops.
                if (text.Length <= (start + "<!udeflection>".Length))
                {
                    break;
                }

                string test = text.Substring(start, "<!udeflection>".Length);
                if (test == "<!udeflection>")
                {
                    end = text.IndexOf("</udeflection>", start, System.StringComparison.OrdinalIgnoreCase) + "</udeflection>".Length;
                    if (text.Length > (end + "<!ldeflection>".Length))
                    {
                        test = text.Substring(end, "<!ldeflection>".Length);
                        if (test == "<!ldeflection>")
                        {
                            end = text.IndexOf("</ldeflection>", start, System.StringComparison.OrdinalIgnoreCase) + "</ldeflection>".Length;
                        }
                    }
                }
                else if (test == "<!ldeflection>")
                {
                    end = text.IndexOf("</ldeflection>", start, System.StringComparison.OrdinalIgnoreCase) + "</ldeflection>".Length;
                }
                else
                {
                    // When neither deviation tag follows, the loop searches again from just past
                    // this closing accuracy tag.
                    continue;
                }

                // Inserting "(" shifts everything after start by one, so the closing ")" goes at
                // end + 1.
                text = text.Insert(start, "(");
                text = text.Insert(end + 1, ")");

                // end + 2 steps over both inserted characters, so the next search begins after
                // ")".
                start = end + 2;
            }

            return text;
        }

        /// <summary>
        /// Rotates the block's end point around its begin point by the text angle, then rebuilds
        /// the two corners from the rotated pair. Example: begin (0,0), end (10,5), angle 90 gives
        /// begin (-5,10) and end (0,0).
        /// </summary>
        private void AjustRotatedTextBlockRectangle(TextBlock textBlock)
        {
            if (textBlock is null)
            {
                return;
            }

            // A near-zero angle leaves the points exactly as stored.
            if (textBlock.Text.Parameters.Angle.AlmostEquals(0))
            {
                return;
            }

            // The stored angle is in degrees, and Math.Sin and Math.Cos need radians.
            double angle = textBlock.Text.Parameters.Angle * Math.PI / 180;
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);

            double x = textBlock.EndPoint.X - textBlock.BeginPoint.X;
            double y = textBlock.EndPoint.Y - textBlock.BeginPoint.Y;

            var oldBeginPoint = textBlock.BeginPoint;
            // This is the standard 2D rotation of the offset (x, y), then shifted back by the
            // begin point.
            var oldEndPoint = new Point(x * cos - y * sin + textBlock.BeginPoint.X, x * sin + y * cos + textBlock.BeginPoint.Y);
            // The begin point always gets the smaller X and the larger Y; the end point gets the
            // larger X and the smaller Y.
            textBlock.BeginPoint = new Point(Math.Min(oldBeginPoint.X, oldEndPoint.X), Math.Max(oldBeginPoint.Y, oldEndPoint.Y));
            textBlock.EndPoint = new Point(Math.Max(oldBeginPoint.X, oldEndPoint.X), Math.Min(oldBeginPoint.Y, oldEndPoint.Y));
        }

        /// <summary>
        /// For quarter-turn angles, the two alignments trade roles: the stored horizontal alignment
        /// decides the new vertical one, and the stored vertical alignment decides the new
        /// horizontal one. Margins are not touched.
        /// </summary>
        private void AdjustRotatedTextAlignment(DataModels.Text text)
        {
            if (text is null)
            {
                return;
            }

            if (text.Parameters.Angle.AlmostEquals(0))
            {
                return;
            }

            // Only ±90 and ±270 are handled; for example, 45 leaves the alignments as read.
            if (Math.Abs(text.Parameters.Angle).AlmostEquals(90) || Math.Abs(text.Parameters.Angle).AlmostEquals(270))
            {
                // Both values are captured first, so the second switch still sees the vertical
                // alignment from before the swap.
                var hAlign = text.Parameters.HorizontalAlignment;
                var vAlign = text.Parameters.VerticalAlignment;

                // For 90 or -270, Left becomes Bottom and Right becomes Top; for -90 or 270, the
                // reverse. Center stays Center, and Stretch becomes Stretch.
                switch (hAlign)
                {
                    case HorizontalAlignment.Center:
                        text.Parameters.VerticalAlignment = VerticalAlignment.Center;
                        break;

                    case HorizontalAlignment.Left:
                        text.Parameters.VerticalAlignment = (text.Parameters.Angle.AlmostEquals(90) || text.Parameters.Angle.AlmostEquals(-270))
                                                                ? VerticalAlignment.Bottom : VerticalAlignment.Top;
                        break;

                    case HorizontalAlignment.Right:
                        text.Parameters.VerticalAlignment = (text.Parameters.Angle.AlmostEquals(90) || text.Parameters.Angle.AlmostEquals(-270))
                                                                ? VerticalAlignment.Top : VerticalAlignment.Bottom;
                        break;

                    default:
                        text.Parameters.VerticalAlignment = VerticalAlignment.Stretch;
                        break;
                }

                // For 90 or -270, Bottom becomes Left and Top becomes Right; for -90 or 270, the
                // reverse. Center stays Center, and anything else becomes Stretch.
                switch (vAlign)
                {
                    case VerticalAlignment.Bottom:
                        text.Parameters.HorizontalAlignment = (text.Parameters.Angle.AlmostEquals(90) || text.Parameters.Angle.AlmostEquals(-270))
                                                                ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                        break;

                    case VerticalAlignment.Top:
                        text.Parameters.HorizontalAlignment = (text.Parameters.Angle.AlmostEquals(90) || text.Parameters.Angle.AlmostEquals(-270))
                                                                ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                        break;

                    case VerticalAlignment.Center:
                        text.Parameters.HorizontalAlignment = HorizontalAlignment.Center;
                        break;

                    default:
                        text.Parameters.HorizontalAlignment = HorizontalAlignment.Stretch;
                        break;
                };
            }
        }

        /// <summary>
        /// Reads three strings in fixed order: first source, next source, script. It is used by
        /// both element headers and table cells.
        /// </summary>
        private void ReadElementBuilderData(Stream stream, DataModelsV7.ElementBuilderData builderData)
        {
            builderData.FirstSource = stream.ReadString();
            builderData.NextSource = stream.ReadString();
            builderData.Script = stream.ReadString();
        }

        /// <summary>
        /// Reads one class: name, line height, two fill scripts and its attribute list, then the
        /// fields that later versions added.
        /// </summary>
        private void ReadSubstDataSourcesGroup(Stream stream, SubstitutionsClass group, int version)
        {
            group.Name = stream.ReadString();

            group.LineHeight = BitConverter.ToDouble(stream.ReadBytes(8), 0);

            group.BeforeFillScript = stream.ReadString();

            group.AfterFillScript = stream.ReadString();

            {
                int count = ReadCount(stream);
                for (int index = 0; index < count; index++)
                {
                    var item = new SubstitutionsClassAttr();
                    this.ReadSubstitutionsClassAttr(stream, item, version);
                    group.Attrs.Add(item);
                }
            }

            // The before-item script exists from version 2, the auto-parse script from 16 and the
            // unbreakable flag from 21.
            if (version >= RVERS_BEFORECHLD)   // Скрипт ДО объекта
            {
                group.BeforeItemFillScript = stream.ReadString();
            }

            if (version >= RVERS_PARSEITEMS)
            {
                group.ParseAutoItemsScript = stream.ReadString();
            }

            if (version >= RVERS_CLSUNBREAK)   // Не разрывная по всем страницам
            {
                group.IsUnbreakable = stream.ReadUInt16() != 0;
            }
        }

        /// <summary>
        /// Reads one column: name, width, align code, font, script and color, then version-gated
        /// fields and an optional extension block.
        /// </summary>
        private void ReadSubstitutionsClassAttr(Stream stream, SubstitutionsClassAttr dataSource, int version)
        {
            dataSource.Name = stream.ReadString();

            dataSource.ColumnWidth = BitConverter.ToDouble(stream.ReadBytes(8), 0);
            dataSource.Align = stream.ReadInt32();

            // The font sits between the align code and the script in the stored order, so it
            // cannot be read later with the other text settings.
            this.ReadFont(stream, dataSource.Text);

            dataSource.Script = stream.ReadString();

            dataSource.Text.Parameters.Color = this.ReadColor(stream);

            if (version >= RVERS_INDENT)  // Текущая позиция курсора вывода (функция INDENTSTATUS())
            {
                dataSource.Indentation = BitConverter.ToDouble(stream.ReadBytes(8), 0);
            }

            if (version >= RVERS_LINES)
            {
                dataSource.Line = stream.ReadInt32();  // Номер линии резервирования
            }

            if (version >= RVERS_DENYCARRY)  // Запрет переноса при нехватке места на странице
            {
                dataSource.DenyCarry = stream.ReadUInt16() != 0;
            }

            // The align code is cast straight to HorizontalAlignment, so its meaning follows that
            // enum's numbering. These assignments run before the early returns, so columns of
            // every version get them.
            dataSource.Text.Parameters.HorizontalAlignment = (HorizontalAlignment)dataSource.Align;
            dataSource.Text.Parameters.VerticalAlignment = VerticalAlignment.Bottom;

            // Below RVERS_ATTRCOMPLEX (20) there is no extension flag byte, and DataSourceEx stays
            // unset.
            if (version < RVERS_ATTRCOMPLEX)
            {
                return;
            }

            // A zero byte means no extension follows; the column stays without DataSourceEx.
            bool isAttrEx = stream.ReadByte() != 0;
            if (!isAttrEx)
            {
                return;
            }

            var dataSourceEx = new SubstitutionsClassAttrEx();
            dataSourceEx.BeforeFillScript = stream.ReadString();
            dataSourceEx.Filter = stream.ReadString();
            dataSourceEx.BeforeObjectScript = stream.ReadString();
            dataSourceEx.Level = stream.ReadInt32();
            dataSourceEx.IsPrinted = stream.ReadUInt16() != 0;

            // Each extension item is a code string, a double size and a format string, kept as a
            // tuple.
            var count = ReadCount(stream);
            for (int i = 0; i < count; i++)
            {
                string code = stream.ReadString();
                double size = BitConverter.ToDouble(stream.ReadBytes(8), 0);
                string format = stream.ReadString();
                dataSourceEx.Items.Add(new Tuple<string, double, string>(code, size, format));
            }

            dataSource.DataSourceEx = dataSourceEx;
        }

        /// <summary>
        /// Reads the font record: three skipped bytes, a style bit byte, a ushort weight, an int32
        /// size and a length-prefixed ASCII name.
        /// </summary>
        private void ReadFont(Stream stream, DataModels.Text font)
        {
            // The first three bytes of the record carry nothing this reader keeps; they are
            // consumed to reach the style byte.
            stream.ReadByte();
            _ = stream.ReadBytes(2);
            int style = stream.ReadByte();

            // Bits 0x2, 0x4 and 0x8 set italic, underline and strikethrough; bit 0x1 is not
            // examined.
            font.Parameters.IsItalic = (style & 0x0002) != 0;
            font.Parameters.IsUnderline = (style & 0x0004) != 0;
            font.Parameters.IsStrikethrough = (style & 0x0008) != 0;
            // A weight of 700 or more sets bold. A lower weight leaves IsBold unchanged rather
            // than clearing it.
            if (stream.ReadUInt16() >= 700)
            {
                font.Parameters.IsBold = true;
            }

            // The size is stored multiplied by 10000. Example: 120000 gives 12.0.
            font.Parameters.FontSize = stream.ReadInt32() / 10000.0;
            // The name length is a single byte, so names are at most 255 ASCII characters.
            int length = stream.ReadByte();
            font.Parameters.FontName = System.Text.Encoding.ASCII.GetString(stream.ReadBytes(length));
        }

        /// <summary>
        /// Turns the "variables" XML into attributes. Each child element is one variable, named by
        /// its element name. Only variables with a known type are added.
        /// </summary>
        private void ParseParameters(string parameters, List<DataModels.Attribute> attributes)
        {
            if (string.IsNullOrEmpty(parameters))
            {
                return;
            }

            // Any exception, such as malformed XML, ends parsing silently. Attributes added before
            // the failure stay in the list.
            try
            {
                XDocument doc = XDocument.Parse(parameters);
                // A root with any other name yields no attributes.
                if (doc.Root is null || doc.Root.Name != "variables")
                {
                    return;
                }

                foreach (var xVariable in doc.Root.Elements())
                {
                    var attribute = new DataModels.Attribute();
                    attribute.Name = xVariable.Name.ToString();

                    var xScreenName = xVariable.Element("screen_name");
                    attribute.DisplayName = xScreenName?.Value;

                    var xReadOnly = xVariable.Element("read_only");
                    // bool.TryParse accepts "true" or "false" in any case; other values leave
                    // IsReadOnly at its default.
                    if (bool.TryParse(xReadOnly?.Value, out bool isReadOnly))
                    {
                        attribute.IsReadOnly = isReadOnly;
                    }

                    var xVariableType = xVariable.Element("type");
                    string variableType = xVariableType?.Value?.ToLower();
                    // A variable without a type, or with an empty type, is skipped and not added.
                    if (string.IsNullOrEmpty(variableType))
                    {
                        continue;
                    }

                    // List values are separated by a bare newline; a carriage return stays part of
                    // the piece before it.
                    string listSeparator = "\n";
                    switch (variableType)
                    {
                        case "separator":
                            attribute.ValueType = AttributeValueType.None;
                            break;

                        case "boolean":
                            attribute.ValueType = AttributeValueType.Boolean;
                            bool boolVal = false;

                            var xDefaultBool = xVariable.Element("default");
                            string strDefaultBool = xDefaultBool?.Value;
                            // A missing or unparsable default gives false.
                            if (bool.TryParse(strDefaultBool, out boolVal))
                            {
                                attribute.Value = boolVal;
                            }
                            else
                            {
                                attribute.Value = false;
                            }

                            break;

                        case "integer":
                            attribute.ValueType = AttributeValueType.Integer;
                            int intVal = 0;

                            var xDefaultInt = xVariable.Element("default");
                            string strDefaultInt = xDefaultInt?.Value;
                            if (int.TryParse(strDefaultInt, out intVal))
                            {
                                attribute.Value = intVal;
                            }
                            else
                            {
                                attribute.Value = 0;
                            }

                            // Missing or unparsable bounds default to int.MinValue and
                            // int.MaxValue.
                            var xvallimMIN = xVariable.Element("val_min");
                            string strValLimMIN = xvallimMIN?.Value;
                            if (int.TryParse(strValLimMIN, out intVal))
                            {
                                attribute.MinValue = intVal;
                            }
                            else
                            {
                                attribute.MinValue = int.MinValue;
                            }

                            var xvalLimMAX = xVariable.Element("val_max");
                            string strValLimMAX = xvalLimMAX?.Value;
                            if (int.TryParse(strValLimMAX, out intVal))
                            {
                                attribute.MaxValue = intVal;
                            }
                            else
                            {
                                attribute.MaxValue = int.MaxValue;
                            }
                            var xVarList = xVariable.Element("val_list");
                            string strVarList = xVarList?.Value;
                            if (strVarList is null)
                            {
                                break;
                            }

                            // Pieces that do not parse are dropped. Example: "1\n2\nx" gives
                            // allowable values 1 and 2.
                            string[] strsIntAllVal = strVarList.Split(new[] { listSeparator }, StringSplitOptions.None);   // разбивка стриги на стринги значений
                            foreach (var item in strsIntAllVal)
                            {
                                if (int.TryParse(item, out intVal))
                                {
                                    attribute.AllowableValues.Add(intVal);
                                }
                            }

                            break;

                        case "double":
                            attribute.ValueType = AttributeValueType.Double;
                            double dblVal = 0;
                            var xDefaultDbl = xVariable.Element("default");

                            string strDefaultDbl = xDefaultDbl?.Value;
                            // double.TryParse without a culture argument uses the current culture,
                            // so the decimal separator depends on the machine settings.
                            if (double.TryParse(strDefaultDbl, out dblVal))
                            {
                                attribute.Value = dblVal;
                            }
                            else
                            {
                                attribute.Value = 0;
                            }

                            xvallimMIN = xVariable.Element("val_min");
                            strValLimMIN = xvallimMIN?.Value;
                            if (double.TryParse(strValLimMIN, out dblVal))
                            {
                                attribute.MinValue = dblVal;
                            }
                            else
                            {
                                // Double bounds also fall back to the int range, not the double
                                // range.
                                attribute.MinValue = int.MinValue;
                            }

                            xvalLimMAX = xVariable.Element("val_max");
                            strValLimMAX = xvalLimMAX?.Value;
                            if (double.TryParse(strValLimMAX, out dblVal))
                            {
                                attribute.MaxValue = dblVal;
                            }
                            else
                            {
                                attribute.MaxValue = int.MaxValue;
                            }

                            xVarList = xVariable.Element("val_list");
                            strVarList = xVarList?.Value;
                            if (strVarList is null)
                            {
                                break;
                            }

                            string[] strsDblAllVal = strVarList.Split(new[] { listSeparator }, StringSplitOptions.None);
                            foreach (var item in strsDblAllVal)
                            {
                                if (double.TryParse(item, out dblVal))
                                {
                                    attribute.AllowableValues.Add(dblVal);
                                }
                            }

                            break;

                        case "string":
                            attribute.ValueType = AttributeValueType.String;
                            var xDefaultString = xVariable.Element("default");
                            string strDefaultString = xDefaultString?.Value;
                            // The default is null when no default element exists.
                            attribute.Value = strDefaultString;

                            var xVarListString = xVariable.Element("val_list");
                            string strVarListString = xVarListString?.Value;
                            if (strVarListString is null || string.IsNullOrEmpty(strVarListString))
                            {
                                break;
                            }

                            // Every piece is kept, including empty ones. Example: "a\n\nb" gives
                            // three values, the middle one empty.
                            string[] strsStrAllVal = strVarListString.Split(new[] { listSeparator }, StringSplitOptions.None);
                            foreach (var item in strsStrAllVal)
                            {
                                attribute.AllowableValues.Add(item);
                            }

                            break;

                        default:
                            // An unknown type skips the variable, and it is not added.
                            continue;
                    }

                    attributes.Add(attribute);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Stretch, and any value not listed, maps to Left.
        /// </summary>
        private TextAlignment HorizontalToTextAlignment(HorizontalAlignment horizontalAlignment)
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    return TextAlignment.Left;
                case HorizontalAlignment.Center:
                    return TextAlignment.Center;
                case HorizontalAlignment.Right:
                    return TextAlignment.Right;
                default:
                case HorizontalAlignment.Stretch:
                    return TextAlignment.Left;
            }
        }

        #endregion  // Methods


        /// <summary>
        /// Статический класс для конвертации символьных шрифтов
        /// </summary>
        static class SymbolsConverter
        {
            #region Fields

            /// <summary>
            /// Множество имен символьных шрифтов
            /// </summary>
            private static readonly HashSet<string> _SymbolFonts;

            /// <summary>
            /// Регулярное выражение для конвертации из юникода в Win1251
            /// </summary>
            private static readonly System.Text.RegularExpressions.Regex _BackwardConversionRegex;

            /// <summary>
            /// Таблица соответствий юникода Win1251
            /// </summary>
            private static readonly Dictionary<string, string> _BackwardConversionTable;

            /// <summary>
            /// Регулярное выражение для перевода из Win1251 в скрытый юникод
            /// </summary>
            private static readonly System.Text.RegularExpressions.Regex _ForwardConversionRegex;

            /// <summary>
            /// Таблица соответствий Win1251 юникоду
            /// </summary>
            private static readonly Dictionary<string, string> _ForwardConversionTable;

            #endregion

            #region Constructors
            /// <summary>
            /// Конструктор статического класса
            /// </summary>
            static SymbolsConverter()
            {
                // Имена шрифтов
                _SymbolFonts = new HashSet<string>(new[] {
                    "marlett",
                    "symbol",
                    "symbol type a",
                    "symbol type a (plotter)",
                    "webdings",
                    "wingdings" });

                // Обратная таблица
                _BackwardConversionTable = new Dictionary<string, string>()
                {
                    { "Σ", "`" },
                    { "⁹", "¤" },
                    { "⁺", "¦" },
                    { "⁻", "©" },
                    { "□", "\u00AD" },
                    { "⊐", "®" },
                    { "⦣", "µ" },
                    { "√", "Ђ" },
                    { "▷", "Ѕ" },
                    { "⁸", "Ј" },
                    { "ρ", "Љ" },
                    { "δ", "Њ" },
                    { "₁", "Ћ" },
                    { "₀", "Ќ" },
                    { "⁶", "Ў" },
                    { "₂", "Џ" },
                    { "₃", "ђ" },
                    { "⩽", "ѓ" },
                    { "\uE000", "ѕ" },
                    { "◁", "ј" },
                    { "₋", "љ" },
                    { "¹", "њ" },
                    { "³", "ћ" },
                    { "²", "ќ" },
                    { "⁷", "ў" },
                    { "⁴", "џ" },
                    { "\uE001", "Ґ" },
                    { "∠", "ґ" },
                    { "₈", "–" },
                    { "₉", "—" },
                    { "₄", "‘" },
                    { "₅", "’" },
                    { "÷", "‚" },
                    { "₆", "“" },
                    { "₇", "”" },
                    { "⩾", "†" },
                    { "⌀", "‡" },
                    { "×", "•" },
                    { "⁵", "…" },
                    { "σ", "‹" },
                    { "⁰", "›" },
                    { "◺", "€" },
                    { "₊", "™" },
                    { "≈", "Ѓ" }
                };

                // Прямая таблица
                _ForwardConversionTable = new Dictionary<string, string>()
                {
                    { "`" , "Σ" },
                    { "\u0080", "◺" },
                    { "¤", "⁹" },
                    { "¦", "⁺" },
                    { "©", "⁻" },
                    { "\u00AD", "□" },
                    { "®", "⊐" },
                    { "µ", "⦣" },
                    { "Ђ", "√" },
                    { "Ѕ", "▷" },
                    { "Ј", "⁸" },
                    { "Љ", "ρ" },
                    { "Њ", "δ" },
                    { "Ћ", "₁" },
                    { "Ќ", "₀" },
                    { "Ў", "⁶" },
                    { "Џ", "₂" },
                    { "ђ", "₃" },
                    { "ѓ", "⩽" },
                    { "ѕ", "\uE000"},
                    { "ј", "◁" },
                    { "љ", "₋" },
                    { "њ", "¹" },
                    { "ћ", "³" },
                    { "ќ", "²" },
                    { "ў", "⁷" },
                    { "џ", "⁴" },
                    { "Ґ", "\uE001"},
                    { "ґ", "∠" },
                    { "–", "₈" },
                    { "—", "₉" },
                    { "‘", "₄" },
                    { "’", "₅" },
                    { "‚", "÷" },
                    { "“", "₆" },
                    { "”", "₇" },
                    { "†", "⩾" },
                    { "‡", "⌀" },
                    { "•", "×" },
                    { "…", "⁵" },
                    { "‹", "σ" },
                    { "›", "⁰" },
                    { "€", "◺" },
                    { "™", "₊" },
                    { "Ѓ", "≈"}
                };

                // Генерируем regex-ы
                var sb = new System.Text.StringBuilder();
                // Builds one alternation pattern from every forward key, so a single Regex.Replace
                // pass can find any of them.
                foreach (var item in (_ForwardConversionTable))
                {
                    // The separator goes only between alternatives, so the pattern has no empty
                    // branch that would match everywhere.
                    if (sb.Length != 0)
                    {
                        sb.Append("|");
                    }

                    // Escaping lets any key character match literally, even one with a meaning in
                    // regex syntax.
                    sb.Append(System.Text.RegularExpressions.Regex.Escape(item.Key));
                }

                _ForwardConversionRegex = new System.Text.RegularExpressions.Regex(sb.ToString());

                sb = new System.Text.StringBuilder();
                // The backward pattern is built the same way from the backward table's keys.
                foreach (var item in (_BackwardConversionTable))
                {
                    if (sb.Length != 0)
                    {
                        sb.Append("|");
                    }

                    sb.Append(System.Text.RegularExpressions.Regex.Escape(item.Key));
                }

                _BackwardConversionRegex = new System.Text.RegularExpressions.Regex(sb.ToString());
            }
            #endregion Constructors


            #region Methods
            /// <summary>
            /// Конвертирует строку
            /// </summary>
            /// <param name="source">Исходная строка</param>
            /// <param name="forward">Направление конвертации (true - из Win1251 в Unicode)</param>
            /// <returns>Конвертированная строка</returns>
            public static string ConvertString(string source, bool forward = true)
            {
                // Null, empty and whitespace-only strings are returned as given.
                if (string.IsNullOrWhiteSpace(source))
                {
                    return source;
                }

                if (forward)
                {
                    // Из Windows 1251 в Unicode
                    var converter = new System.Text.RegularExpressions.MatchEvaluator((match) =>
                    {
                        // The lookup falls back to the matched text, so a match without a table
                        // entry is left unchanged.
                        return !_ForwardConversionTable.ContainsKey(match.Value)
                            ? match.Value
                            : _ForwardConversionTable[match.Value];
                    });

                    // Regex.Replace does not rescan replacements, so a result that is itself a key
                    // is not converted a second time.
                    return _ForwardConversionRegex.Replace(source, converter);
                }
                else
                {
                    // Из Unicode в Windows 1251
                    var converter = new System.Text.RegularExpressions.MatchEvaluator((match) =>
                    {
                        return !_BackwardConversionTable.ContainsKey(match.Value)
                            ? match.Value
                            : _BackwardConversionTable[match.Value];
                    });

                    return _BackwardConversionRegex.Replace(source, converter);
                }
            }

            /// <summary>
            /// Конвертирует размеченный текст
            /// </summary>
            /// <param name="source">Исходный размеченный текст</param>
            /// <param name="forward">Направление конвертации (true - из Win1251 в Unicode)</param>
            /// <returns>Конвертированный размеченный текст</returns>
            public static string ConvertText(string source, bool forward = true)
            {
                // Unlike ConvertString, this parses the tagged markup and converts each text run
                // separately, choosing per run by its font family.
                if (string.IsNullOrWhiteSpace(source))
                {
                    return source;
                }

                if (forward)
                {
                    // Из Windows 1251 в Unicode
                    var converter = new System.Text.RegularExpressions.MatchEvaluator((match) =>
                    {
                        return !_ForwardConversionTable.ContainsKey(match.Value)
                            ? match.Value
                            : _ForwardConversionTable[match.Value];
                    });

                    // Only TaggedTextRun elements are processed; every other parsed element is
                    // written back as parsed.
                    var text = TaggedText.Parse(source);
                    foreach (var elem in text.Elements.OfType<TaggedTextRun>())
                    {
                        // Конвертируем только в символьных тегах или тегах, в
                        // которых не указан шрифт (с учетом переопределения)
                        if (string.IsNullOrWhiteSpace(elem.FontFamily) ||
                            elem.FontFamily.StartsWith("autoproject", StringComparison.OrdinalIgnoreCase) ||
                            elem.FontFamily.StartsWith("symbol type a", StringComparison.OrdinalIgnoreCase))
                        {
                            elem.Text = _ForwardConversionRegex.Replace(elem.Text, converter);
                        }

                        // В отчетах 7-версии шрифт GOST Type A прописан как "Gost Type A"
                        if (elem.FontFamily.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "gost type a")
                        {
                            elem.FontFamily = "Autoproject GOST Type A";
                        }

                        // Для символьных шрифтов меняем кодировку
                        if (_SymbolFonts.Contains(elem.FontFamily.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            elem.Text = new string(Globals.Cp1251Encoding.GetBytes(elem.Text).Select(item => (char)item).ToArray());
                        }
                    }

                    // The runs are serialized back into markup with their changed text and font
                    // names.
                    return text.ToString();
                }
                else
                {
                    // Из Unicode в Windows 1251
                    var converter = new System.Text.RegularExpressions.MatchEvaluator((match) =>
                    {
                        return !_BackwardConversionTable.ContainsKey(match.Value)
                            ? match.Value
                            : _BackwardConversionTable[match.Value];
                    });
                    {
                        // The reverse direction parses and walks the runs the same way, with the
                        // backward table.
                        var text = TaggedText.Parse(source);
                        foreach (var elem in text.Elements.OfType<TaggedTextRun>())
                        {
                            // Конвертируем только в символьных тегах или тегах, в
                            // которых не указан шрифт (с учетом переопределения)
                            if (string.IsNullOrWhiteSpace(elem.FontFamily) ||
                                elem.FontFamily.StartsWith("autoproject", StringComparison.OrdinalIgnoreCase) ||
                                elem.FontFamily.StartsWith("symbol type a", StringComparison.OrdinalIgnoreCase))
                            {
                                elem.Text = _BackwardConversionRegex.Replace(elem.Text, converter);
                            }

                            // Для отчетов 7-версии шрифт "Autoproject GOST Type A"
                            // записывается как "GOST Type A"
                            if (elem.FontFamily.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "autoproject gost type a")
                            {
                                elem.FontFamily = "GOST Type A";
                            }

                            // Для символьных шрифтов меняем кодировку
                            if (!string.IsNullOrEmpty(elem.Text) && _SymbolFonts.Contains(elem.FontFamily.ToLower(System.Globalization.CultureInfo.InvariantCulture)))
                            {
                                // The text is taken as UTF-16 little-endian bytes with every zero
                                // byte removed, then decoded with Cp1251Encoding. Example: "A"
                                // gives bytes 41 00, which leaves 41 and decodes back to "A".
                                elem.Text = Globals.Cp1251Encoding.GetString(System.Text.Encoding.Unicode.GetBytes(elem.Text).Where(item => item != 0).ToArray());
                            }
                        }

                        return text.ToString();
                    }
                }
            }
            #endregion Methods
        }
    }
}
