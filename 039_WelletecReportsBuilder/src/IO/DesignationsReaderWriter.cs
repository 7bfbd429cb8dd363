/*
 * Writes a ComplectDesignationData to a seekable stream and reads it back: a version number, the
 * set's designation, a record count, then one record per document. Write always stamps
 * CURRENT_VERSION and writes the full record layout. Read chooses the record layout from the
 * stored version, so streams with a version below 2 are read without the Type and linked-template
 * fields. Each record has three bytes after its designation that Write sets to zero and Read
 * consumes and discards.
 */
using System;
using Welletec.Extensions;

namespace Welletec.Reports.Builder.IO
{
    internal class DesignationsReaderWriter
    {
        /// <summary>
        /// Records in streams at or above this version carry a Type string followed by a counted
        /// list of linked-template strings.
        /// </summary>
        private const int VERSION_ADD_LINKED_TEMPLATES_INFO = 2;

        private const int CURRENT_VERSION = VERSION_ADD_LINKED_TEMPLATES_INFO;

        private readonly System.IO.Stream _Repository;

        public DesignationsReaderWriter(System.IO.Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            if (!stream.CanSeek)
            {
                throw new ArgumentException("Невозможно перемещение по stream.", nameof(stream));
            }

            _Repository = stream;
        }

        public ComplectDesignationData Read()
        {
            // The version comes first and controls the layout of every record that follows; the
            // header fields themselves do not depend on it.
            var version = _Repository.ReadInt32();

            var result = new ComplectDesignationData()
            {
                Designation = _Repository.ReadString(),
            };
            var count = _Repository.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each record receives the same version, so all records in one stream share a
                // single layout.
                var data = ReadDocumentDesignationData(version);
                result.DocumentsDesignations.Add(data);
            }

            return result;
        }

        private DocumentDesignationData ReadDocumentDesignationData(int version)
        {
            var data = new DocumentDesignationData()
            {
                SourceObjectId = new Guid(_Repository.ReadBytes(16)),
                TemplateId = new Guid(_Repository.ReadBytes(16)),
                TemplateName = _Repository.ReadString(),
                Designation = _Repository.ReadString(),
            };
            // These three reads consume the zero bytes that Write emits, which keeps the reader
            // aligned with the Type field and the next record.
            _Repository.ReadByte();
            _Repository.ReadByte();
            _Repository.ReadByte();

            if (version < VERSION_ADD_LINKED_TEMPLATES_INFO)
            {
                return data;
            }

            data.Type = _Repository.ReadString();

            var count = _Repository.ReadInt32();
            // A count of zero or less leaves LinkedTemplatesInfo as it was initialized, and the
            // stream position is already at the next record.
            if (count <= 0)
            {
                return data;
            }

            for (int i = 0; i < count; i++)
            {
                var item = _Repository.ReadString();
                data.LinkedTemplatesInfo.Add(item);
            }

            return data;
        }

        public void Write(ComplectDesignationData dataSet)
        {
            // Because the current version is always written, the output always contains Type and
            // the linked-template list, which matches the version >= 2 branch of Read.
            _Repository.Write(CURRENT_VERSION);
            
            _Repository.Write(dataSet.Designation);
            _Repository.Write(dataSet.DocumentsDesignations.Count);

            foreach (var documentDesignation in dataSet.DocumentsDesignations)
            {
                Write(documentDesignation);
            }
        }

        private void Write(DocumentDesignationData data)
        {
            // ToByteArray yields 16 bytes, which matches the 16-byte reads that
            // ReadDocumentDesignationData passes to the Guid constructor.
            _Repository.Write(data.SourceObjectId.ToByteArray());
            _Repository.Write(data.TemplateId.ToByteArray());
            _Repository.Write(data.TemplateName);
            _Repository.Write(data.Designation);

            _Repository.Write((byte)0);
            _Repository.Write((byte)0);
            _Repository.Write((byte)0);

            _Repository.Write(data.Type);

            _Repository.Write(data.LinkedTemplatesInfo.Count);
            foreach (var item in data.LinkedTemplatesInfo)
            {
                _Repository.Write(item);
            }
        }
    }
}
