/*
 * A disposable writer that saves a whole document in one call.
 */
using System;

namespace Welletec.Reports.IO;

internal interface IDocumentWriter : IDisposable
{
    void Write(DataModels.Document document);
}
