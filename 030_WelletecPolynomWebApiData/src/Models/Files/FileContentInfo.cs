/*
 * Pairs a file name with its raw bytes.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;
namespace Welletec.Polynom.Web.Api.Data.Models.Files;

public class FileContentInfo : IFileContentInfo
{
    public string Name { get; set; } = null!;

    /// <summary>
    /// Starts null; whoever creates the object must supply the bytes.
    /// </summary>
    public byte[] Body { get; set; } = null!;
}
