/*
 * Saves a ComplectEssentials snapshot to a zip archive over a seekable stream that the caller
 * owns, and reads it back. Write stores config.xml with the format version, one binary entry per
 * page under pages and per banned page under bannedPages, then parameters.bin. Read reverses this:
 * it reads the version first so that the page readers skip fields an older file lacks. Each record
 * is a fixed sequence of primitive reads or writes, so each reader and its matching writer must
 * list fields in the same order. The constructor opens the archive and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Welletec.Extensions;
using Welletec.IO;

namespace Welletec.Reports.Builder.IO
{
    internal class EssentialsReaderWriter : IDisposable
    {
        /// <summary>
        /// Each constant marks the first format version that contains the named fields, and readers
        /// test version &gt;= constant before reading them. Write records CURRENT_VERSION, so a new
        /// field needs a new constant and a raised CURRENT_VERSION.
        /// </summary>
        private const int VERSION_ADDED_PROPERTIES_PROCESSING_ON_BANNED_PAGE_ESSENTIALS = 2;
        private const int VERSION_HASH_CALCULATION_UPDATED = 3;
        private const int VERSION_ADD_PAGE_STATUS = 4;
        private const int VERSION_ADD_MAIN_OBJECT_NAME = 5;
        private const int CURRENT_VERSION = VERSION_ADD_MAIN_OBJECT_NAME;

        /// <summary>
        /// Backs every read and write. It is owned and disposed by this instance, while leaveOpen
        /// keeps the underlying stream open.
        /// </summary>
        private readonly ZipArchive _Repository;

        /// <summary>
        /// Requires a non-null seekable stream. isWritable selects Update mode, which Write needs
        /// to create entries, or Read mode.
        /// </summary>
        public EssentialsReaderWriter(Stream stream, bool isWritable)
        {
            if (stream == null)
            {
                throw new System.ArgumentNullException(nameof(stream));
            }
            if (!stream.CanSeek)
            {
                throw new System.ArgumentException("Невозможно перемещение по stream.", nameof(stream));
            }

            // A FormatException from opening the zip is rethrown unchanged, and any other
            // exception is wrapped in a FormatException carrying the damaged-structure message.
            try
            {
                _Repository = new ZipArchive(stream, isWritable ? ZipArchiveMode.Update : ZipArchiveMode.Read, leaveOpen: true);
            }
            catch (System.FormatException)
            {
                _Repository?.Dispose();
                throw;
            }
            catch (System.Exception ex)
            {
                _Repository?.Dispose();
                throw new System.FormatException(Welletec.Reports.Resources.ZipFileStructureDamaged, ex);
            }
        }

        /// <summary>
        /// In Update mode, disposing the archive is what writes the created entries to the stream.
        /// </summary>
        public void Dispose()
        {
            _Repository.Dispose();
        }

        /// <summary>
        /// The version is read first because ReadPage and ReadBannedPage need it to know which
        /// trailing fields exist. A missing pages or bannedPages directory leaves that list empty.
        /// </summary>
        public ComplectEssentials Read()
        {
            int version = ReadVersion();
            var essentials = new ComplectEssentials();

            var pagesDirectory = _Repository.GetDirectory("pages");
            if (pagesDirectory?.Entries != null)
            {
                foreach (var entry in pagesDirectory.Entries)
                {
                    using (var gz = entry.OpenBuffered())
                    {
                        essentials.Pages.Add(ReadPage(gz, version));
                    }
                }
            }

            pagesDirectory = _Repository.GetDirectory("bannedPages");
            if (pagesDirectory?.Entries != null)
            {
                foreach (var entry in pagesDirectory.Entries)
                {
                    using (var gz = entry.OpenBuffered())
                    {
                        essentials.BannedPages.Add(ReadBannedPage(gz, version));
                    }
                }
            }
            // ReadParameters returns null when parameters.bin is absent, so the copy is skipped
            // and essentials.Parameters stays as constructed.
            ReadParameters()?.CopyTo(essentials.Parameters);
            return essentials;
        }

        /// <summary>
        /// Reads in the order used by Write(ReportBuilderParameters): three one-byte flags, a
        /// 32-bit numbering start, then three more flags. Only a byte equal to 1 counts as true, so
        /// any other value, including -1 at end of stream, gives false.
        /// </summary>
        public ReportBuilderParameters ReadParameters()
        {
            var entry = _Repository.GetEntry("parameters.bin");
            if (entry == null) return null;

            ReportBuilderParameters parameters = new ReportBuilderParameters();
            using (Stream gz = entry.OpenBuffered())
            {
                parameters.GeneratePackage = gz.ReadByte() == 1;
                parameters.OperationalPagesNumeration = gz.ReadByte() == 1;
                parameters.EndToEndNumbering = gz.ReadByte() == 1;
                parameters.EndToEndNumberingStart = gz.ReadInt32();
                parameters.FillChangesBlocks = gz.ReadByte() == 1;
                parameters.CreateEndToEndDocument = gz.ReadByte() == 1;
                parameters.RenumberEndToEndDocument = gz.ReadByte() == 1;

                return parameters;
            }
        }

        /// <summary>
        /// A point is two doubles, X then Y, as WritePoint writes them.
        /// </summary>
        private static Point ReadPoint(Stream stream)
        {
            return new Point(stream.ReadDouble(), stream.ReadDouble());
        }

        /// <summary>
        /// Returns CURRENT_VERSION when config.xml is missing, when its root has no version
        /// element, or when that element's value is not an integer, so such archives are read with
        /// every optional field. For example, a version element holding 4 returns 4, so ReadPage
        /// reads the status byte but not the main object name.
        /// </summary>
        private int ReadVersion()
        {
            var entry = _Repository.GetEntry("config.xml");
            if (entry == null)
            {
                return CURRENT_VERSION;
            }

            var xml = XDocument.Load(entry.OpenBuffered()).Root;
            var element = xml?.Element("version");
            if (element == null)
            {
                return CURRENT_VERSION;
            }

            if (!int.TryParse(element.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int version))
            {
                return CURRENT_VERSION;
            }

            return version;
        }

        private PageEssentials ReadPage(Stream stream, int version)
        {
            // The hash is 16 bytes before VERSION_HASH_CALCULATION_UPDATED and 20 bytes (4 * 4 +
            // sizeof(int)) from version 3 on.
            int bytesQty = 4 * 4;
            if (version >= VERSION_HASH_CALCULATION_UPDATED)
            {
                bytesQty += sizeof(int);
            }

            // Initializer members are evaluated in textual order, so this order must match
            // Write(Stream, PageEssentials) exactly. TemplateId is parsed from the N-format
            // string.
            var page = new PageEssentials
            {
                Index = stream.ReadUInt32(),
                TemplateId = new System.Guid(stream.ReadString()),
                TemplateName = stream.ReadString(),
                Hash = stream.ReadBytes(bytesQty),
                PageNumber = stream.ReadString(),
                PageThroughNumber = stream.ReadString(),
                IsActive = stream.ReadByte() != 0,
                MainObjectId = stream.ReadString(),
                IsOperational = stream.ReadByte() != 0,
                Id = stream.ReadString(),
                ChangesListId = stream.ReadString(),
                TemplatePageIndex = stream.ReadInt32()
            };

            // A counted list: a 32-bit count followed by that many strings. A count of zero yields
            // an empty array.
            int objectsQty = stream.ReadInt32();
            List<string> objectSourceIds = new List<string>();
            for (int i = 0; i < objectsQty; ++i)
            {
                objectSourceIds.Add(stream.ReadString());
            }
            page.UsedObjectsSourceIds = objectSourceIds.ToArray();

            // Tables follow as a 32-bit count and that many records in ReadTable's layout.
            int tablesQty = stream.ReadInt32();
            for (int i = 0; i < tablesQty; ++i)
            {
                page.Tables.Add(ReadTable(stream));
            }

            // Status and main object name come after the tables and exist only from versions 4 and
            // 5, so a record from an older version ends here.
            if (version >= VERSION_ADD_PAGE_STATUS)
            {
                // One byte maps directly onto PageStatus, whose defined values are 0 to 3.
                page.Status = (PageStatus)stream.ReadByte();
            }

            if (version >= VERSION_ADD_MAIN_OBJECT_NAME)
            {
                page.MainObjectName = stream.ReadString();
            }

            return page;
        }

        /// <summary>
        /// Banned page records carry no index, hash, object list or tables. IsOperational and
        /// ChangesListId exist only from version 2, and MainObjectName only from version 5. For
        /// older versions, &amp;&amp; and ?: short-circuit so that no bytes are consumed, and the
        /// fields become false or empty. For example, a version 1 record reads six strings and
        /// stops.
        /// </summary>
        private BannedPageEssentials ReadBannedPage(Stream stream, int version)
        {
            bool IsAddedIsOperational = version >= VERSION_ADDED_PROPERTIES_PROCESSING_ON_BANNED_PAGE_ESSENTIALS;
            bool IsAddedMainObjectName = version >= VERSION_ADD_MAIN_OBJECT_NAME;

            var page = new BannedPageEssentials
            {
                TemplateId = new System.Guid(stream.ReadString()),
                TemplateName = stream.ReadString(),
                PageNumber = stream.ReadString(),
                PageThroughNumber = stream.ReadString(),
                MainObjectId = stream.ReadString(),
                Id = stream.ReadString(),
                IsOperational = IsAddedIsOperational && stream.ReadByte() == 1,
                ChangesListId = IsAddedIsOperational ? stream.ReadString() : string.Empty,
                MainObjectName = IsAddedMainObjectName ? stream.ReadString() : string.Empty
            };

            return page;
        }

        /// <summary>
        /// The layout matches Write(Stream, TableEssentials): source id, two points giving the
        /// rectangle corners, a 16-byte hash, the written row count, then a counted list of
        /// first-row cells. Unlike the page hash, the table hash length does not depend on the
        /// version.
        /// </summary>
        private TableEssentials ReadTable(Stream stream)
        {
            var table = new TableEssentials
            {
                FirstRowSourceId = stream.ReadString()
            };

            var beginPoint = ReadPoint(stream);
            var endPoint = ReadPoint(stream);
            table.Rect = new Rect(beginPoint, endPoint);

            table.Hash = stream.ReadBytes(sizeof(int) * 4);
            table.WritedRowsCount = stream.ReadInt32();

            int rowCellsQty = stream.ReadInt32();
            for (int i = 0; i < rowCellsQty; ++i)
            {
                table.FirstRowCells.Add(ReadCell(stream));
            }

            return table;
        }

        /// <summary>
        /// Each cell is a 32-bit column index followed by its text.
        /// </summary>
        private TableCellEssentials ReadCell(Stream stream)
        {
            return new TableCellEssentials
            {
                Column = stream.ReadInt32(),
                Text = stream.ReadString()
            };
        }

        /// <summary>
        /// Write always stamps CURRENT_VERSION, so it must emit every field the newest reader
        /// expects. Entries are named Page_0.bin, Page_1.bin and so on, with a counter that
        /// restarts for each directory, so both directories can hold Page_0.bin.
        /// </summary>
        public void Write(ComplectEssentials essentials)
        {
            Write(CURRENT_VERSION);

            var pagesDirectory = _Repository.CreateDirectory("pages");
            int index = 0;

            foreach (var page in essentials.Pages)
            {
                using (var gz = pagesDirectory.CreateEntry($"Page_{index}.bin").OpenBuffered())
                {
                    Write(gz, page);
                }

                ++index;
            }

            pagesDirectory = _Repository.CreateDirectory("bannedPages");
            index = 0;
            foreach (var page in essentials.BannedPages)
            {
                using (var gz = pagesDirectory.CreateEntry($"Page_{index}.bin").OpenBuffered())
                {
                    Write(gz, page);
                }
                ++index;
            }
            Write(essentials.Parameters);
        }

        private static void WritePoint(Stream stream, Point point)
        {
            stream.Write(point.X);
            stream.Write(point.Y);
        }

        /// <summary>
        /// This order defines the page record format and mirrors ReadPage. Status and main object
        /// name go last, after the tables, where ReadPage reads them only for versions 4 and 5
        /// onward.
        /// </summary>
        private static void Write(Stream stream, PageEssentials page)
        {
            stream.Write(page.Index);
            // The N format gives 32 hex digits without hyphens, a form the Guid(string)
            // constructor in the readers accepts.
            stream.Write(page.TemplateId.ToString("N"));
            stream.Write(page.TemplateName);
            stream.Write(page.Hash);
            stream.Write(page.PageNumber);
            stream.Write(page.PageThroughNumber);
            stream.Write((byte)(page.IsActive ? 1 : 0));
            stream.Write(page.MainObjectId);
            stream.Write((byte)(page.IsOperational ? 1 : 0));
            stream.Write(page.Id);
            stream.Write(page.ChangesListId);
            stream.Write(page.TemplatePageIndex);
            stream.Write(page.UsedObjectsSourceIds.Length);
            foreach (string id in page.UsedObjectsSourceIds)
            {
                stream.Write(id);
            }
            stream.Write(page.Tables.Count);
            foreach (var table in page.Tables)
            {
                Write(stream, table);
            }
            // PageStatus is narrowed to one byte, which holds its values 0 to 3.
            stream.Write((byte)page.Status);
            stream.Write(page.MainObjectName);
        }

        /// <summary>
        /// At the hash position, ReadTable reads back exactly sizeof(int) * 4 = 16 bytes.
        /// </summary>
        private static void Write(Stream stream, TableEssentials table)
        {
            stream.Write(table.FirstRowSourceId);
            WritePoint(stream, table.Rect.BeginPoint);
            WritePoint(stream, table.Rect.EndPoint);
            stream.Write(table.Hash);
            stream.Write(table.WritedRowsCount);
            stream.Write(table.FirstRowCells.Count);
            foreach (var cell in table.FirstRowCells)
            {
                Write(stream, cell);
            }
        }

        private static void Write(Stream stream, TableCellEssentials cell)
        {
            stream.Write(cell.Column);
            stream.Write(cell.Text);
        }

        /// <summary>
        /// Writes the full current layout, including IsOperational, ChangesListId and
        /// MainObjectName, which ReadBannedPage reads only for versions 2 and 5 onward.
        /// </summary>
        private static void Write(Stream stream, BannedPageEssentials pageEssentials)
        {
            stream.Write(pageEssentials.TemplateId.ToString("N"));
            stream.Write(pageEssentials.TemplateName);
            stream.Write(pageEssentials.PageNumber);
            stream.Write(pageEssentials.PageThroughNumber);
            stream.Write(pageEssentials.MainObjectId);
            stream.Write(pageEssentials.Id);
            stream.Write((byte)(pageEssentials.IsOperational ? 1 : 0));
            stream.Write(pageEssentials.ChangesListId);
            stream.Write(pageEssentials.MainObjectName);
        }

        /// <summary>
        /// Mirrors ReadParameters: booleans are written as 1 or 0, and the 32-bit numbering start
        /// sits in fourth position.
        /// </summary>
        private void Write(ReportBuilderParameters parameters)
        {
            using (Stream gz = _Repository.CreateEntry("parameters.bin").OpenBuffered())
            {
                gz.Write((byte)(parameters.GeneratePackage ? 1 : 0));
                gz.Write((byte)(parameters.OperationalPagesNumeration ? 1 : 0));
                gz.Write((byte)(parameters.EndToEndNumbering ? 1 : 0));
                gz.Write(parameters.EndToEndNumberingStart);
                gz.Write((byte)(parameters.FillChangesBlocks ? 1 : 0));
                gz.Write((byte)(parameters.CreateEndToEndDocument ? 1 : 0));
                gz.Write((byte)(parameters.RenumberEndToEndDocument ? 1 : 0));
                gz.Close();
            }
        }

        /// <summary>
        /// Produces a config root holding a version element, written as UTF-16. ReadVersion parses
        /// that element with the invariant culture. Disposing the XmlTextWriter also closes the
        /// entry stream.
        /// </summary>
        private void Write(int version)
        {
            var entry = _Repository.CreateEntry("config.xml");
            var xml = new XDocument(new XElement("config"));
            xml.Root.Add(new XElement("version", version));
            using (XmlTextWriter xtw = new XmlTextWriter(entry.OpenBuffered(), System.Text.Encoding.Unicode))
            {
                xml.WriteTo(xtw);
            }
        }
    }
}
