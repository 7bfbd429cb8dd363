/*
 * Reads one designation record from a binary stream and answers whether it links to a given
 * template. The format version number decides which fields are read and in what order. Load moves
 * the stream past the fields it reads, so records can be read back to back from one stream.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

using Welletec.Extensions;

namespace Welletec.Reports.Builder;

internal class ReadOnlyDocumentDesignationData
{
    public ReadOnlyDocumentDesignationData()
    {
        // Starts empty, so HasLink still works on version 1 records and on version 2 records whose
        // link count is zero or less.
        LinkedTemplatesInfo = new List<string>();
    }

    public Guid SourceObjectId { get; private set; }

    public Guid TemplateId { get; private set; }

    public string TemplateName { get; private set; }

    public string Designation { get; private set; }

    public string Type { get; private set; }

    public bool IsManualDesignation { get; private set; }

    public bool IsValidDesignation { get; private set; }

    public bool IsReadOnly { get; private set; }

    public IReadOnlyList<string> LinkedTemplatesInfo { get; private set; }

    public void Load(Stream stream, int version)
    {
        // Any version other than 1 or 2 reads nothing and leaves every property at its default.
        switch (version)
        {
            case 1:
                SourceObjectId = new Guid(stream.ReadBytes(16));
                TemplateId = new Guid(stream.ReadBytes(16));
                TemplateName = stream.ReadString();
                Designation = stream.ReadString();
                IsManualDesignation = stream.ReadByte() != 0;
                IsValidDesignation = stream.ReadByte() != 0;
                IsReadOnly = stream.ReadByte() != 0;
                break;

            // Version 2 reads the version 1 fields in the same order, then appends Type and the
            // linked template list; Type stays null for version 1 records.
            case 2:
                SourceObjectId = new Guid(stream.ReadBytes(16));
                TemplateId = new Guid(stream.ReadBytes(16));
                TemplateName = stream.ReadString();
                Designation = stream.ReadString();
                IsManualDesignation = stream.ReadByte() != 0;
                IsValidDesignation = stream.ReadByte() != 0;
                IsReadOnly = stream.ReadByte() != 0;
                Type = stream.ReadString();
                var count = stream.ReadInt32();
                if (count > 0)
                {
                    var collection = new List<string>();
                    for (var i = 0; i < count; i++)
                    {
                        collection.Add(stream.ReadString());
                    }
                    LinkedTemplatesInfo = collection;
                }
                break;
        }
    }

    public bool HasLink(string templateId, string templateName)
    {
        // An entry matches if it contains either the id text or the name as a substring; an empty
        // list gives false.
        return LinkedTemplatesInfo.Any(value => value.Contains(templateId) || value.Contains(templateName));
    }
}
