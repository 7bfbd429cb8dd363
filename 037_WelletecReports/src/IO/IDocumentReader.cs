/*
 * A disposable reader that returns a full document or only its description.
 */
using System;

namespace Welletec.Reports.IO;

internal interface IDocumentReader : IDisposable
{
    DataModels.Document Read();
    DataModels.DocumentDescription ReadDescription();
}
