/*
 * Pairs a content file with its metadata file as FileInfo handles.
 */
using System.CodeDom.Compiler;
using System.IO;

namespace Welletec.Plm.FileArchiveService.Models.Backup;
public class FileSet
{
    public FileInfo Content  { get; set; }
    public FileInfo Metadata { get; set; }
}
