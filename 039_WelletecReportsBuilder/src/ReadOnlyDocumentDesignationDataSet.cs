/*
 * Decodes a byte array holding a header followed by a run of designation records into a set. The
 * header gives a version, a name that is read only to move past it, and a record count. Every
 * record is then loaded with that one version, in stored order.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Welletec.Collections;
using Welletec.Extensions;

namespace Welletec.Reports.Builder;

internal class ReadOnlyDocumentDesignationDataSet : Enumeration<ReadOnlyDocumentDesignationData>
{
    private ReadOnlyDocumentDesignationDataSet(IEnumerable<ReadOnlyDocumentDesignationData> items): base(items) { }

    public static ReadOnlyDocumentDesignationDataSet Load(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(nameof(bytes));
        }

        var set = new List<ReadOnlyDocumentDesignationData>();
        using (var stream = new MemoryStream(bytes))
        {
            var version = stream.ReadInt32();
            var name = stream.ReadString();
            // A count of zero or less yields an empty set.
            var count = stream.ReadInt32();
            for (var c = 0; c < count; c++)
            {
                var data = new ReadOnlyDocumentDesignationData();
                data.Load(stream, version);
                set.Add(data);
            }
        }
        return new ReadOnlyDocumentDesignationDataSet(set);
    }
}
