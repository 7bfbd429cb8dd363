/*
 * Metadata contract that only reports whether it describes a file or a view.
 */
namespace Welletec.Plm.FileArchiveService.Models.Files;

public interface IFileMetadata
{
    ObjectType Type { get; }
}
