/*
 * Decompresses a single gzip file into a fresh extract subfolder of targetFolder and returns the
 * path of the written file. The output name is the source name without its last extension. A
 * missing source or any exception is printed to the console and reported as (false, empty string).
 */
using System.IO.Compression;

namespace Welletec.GARVANEX.Common;

public static class SevenZip
{
    public static async Task<(bool success, string path)> SevenZipExtractFile(string path, string waitExtension, string targetFolder)
    {
        var fileToDecompress = new FileInfo(path);

        if (fileToDecompress.Exists)
            try
            {
                using (var originalFileStream = fileToDecompress.OpenRead())
                {
                    var extractFolder = await CommonFunc.CreateEmptySubfolder(targetFolder, "extract");
                    // From here the variable holds the output file path: for data.csv.gz,
                    // Extension .gz is cut off, giving extract\data.csv.
                    extractFolder = Path.Combine(extractFolder, fileToDecompress.Name.Remove(fileToDecompress.Name.Length - fileToDecompress.Extension.Length));
                    using (var decompressedFileStream = File.Create(extractFolder))
                    {
                        using (var decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                        {
                            decompressionStream.CopyTo(decompressedFileStream);
                            Console.WriteLine("Decompressed: {0}", fileToDecompress.Name);
                            // The file was just created by File.Create, so after a completed copy
                            // this check passes.
                            if (File.Exists(extractFolder)) return (true, extractFolder);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("SevenZipExtractFile error: " + e.Message);
            }
        else
            Console.WriteLine("SevenZipExtractFile ошибочный параметр. Файл не найден " + path);

        return (false, string.Empty);
    }
}
