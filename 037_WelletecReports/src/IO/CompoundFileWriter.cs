using Welletec.Reports.DataModels;

namespace Welletec.Reports.IO;

/// <summary>
/// Represents the compound file writer.
/// </summary>
internal partial class CompoundFileWriter : DocumentWriterBase<CompoundFile>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CompoundFileWriter"/> class.
    /// </summary>
    /// <param name="repository">The repository.</param>
    public CompoundFileWriter(CompoundFile repository)
        : base(repository)
    {
    }
}
