/*
 * A parameterless callback type for when a size limit is reached.
 */
namespace Welletec.Reports.IO;

internal delegate void SizeLimitReached();
