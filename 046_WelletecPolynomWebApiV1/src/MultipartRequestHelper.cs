using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using Welletec.Polynom.Web.Exceptions;

/// <summary>
/// The multi part request helper
/// </summary>
public static class MultipartRequestHelper
{
    /// <summary>
    /// Read multi part content
    /// </summary>
    public static async Task<byte[]> ReadMultipartContentAsync(Stream requestBody, string contentType, int multipartBoundaryLengthLimit, long fileSizeLimit)
    {
        // MediaTypeHeaderValue.Parse throws on a malformed Content-Type before the boundary is
        // checked, so such a request fails with a format error rather than a bad-request error.
        var reader = new MultipartReader(GetBoundary(MediaTypeHeaderValue.Parse(contentType), multipartBoundaryLengthLimit), requestBody);

        var firstSection = await reader.ReadNextSectionAsync();

        // A missing first section passes null here, which fails the parse, so an empty body is
        // rejected the same way as a bad header.
        if (!ContentDispositionHeaderValue.TryParse(firstSection?.ContentDisposition, out var contentDisposition))
        {
            throw BadRequestException.RequestCannotBeProcessed();
        }
            
        // Only the first section is read; if it is a plain form field rather than a file, the
        // whole request is rejected even when a file follows it.
        if (!HasFileContentDisposition(contentDisposition))
        {
            throw BadRequestException.RequestCannotBeProcessed();
        }

        // Any later sections are never read, so only one file per request is ever returned.
        return await ProcessStreamedFile(firstSection, fileSizeLimit);
    }

    /// <summary>
    /// Gets the boundary
    /// </summary>
    public static string GetBoundary(MediaTypeHeaderValue contentType, int lengthLimit)
    {
        var boundary = HeaderUtilities.RemoveQuotes(contentType.Boundary).Value;

        if (string.IsNullOrWhiteSpace(boundary))
        {
            throw BadRequestException.RequestCannotBeProcessed();
        }
            
        if (boundary.Length > lengthLimit)
        {
            // The limit is divided by 1048576 to report whole megabytes; a boundary limit under
            // that size reports 0.
            throw BadRequestException.FileSizeLimitExceeded(lengthLimit / 1048576);
        }

        return boundary;
    }
        
    /// <summary>
    /// Has file content disposition
    /// </summary>
    /// <param name="contentDisposition"></param>
    /// <returns>True - file has content, false - otherwise</returns>
    public static bool HasFileContentDisposition(ContentDispositionHeaderValue? contentDisposition)
    {
        // Content-Disposition: form-data; name="files"; filename="Misc 1.png"

        return contentDisposition != null
               && contentDisposition.DispositionType.Equals("form-data")
               && (!string.IsNullOrEmpty(contentDisposition.FileName.Value)
                   || !string.IsNullOrEmpty(contentDisposition.FileNameStar.Value));
    }

    /// <summary>
    /// Process stream file
    /// </summary>
    public static async Task<byte[]> ProcessStreamedFile(
        MultipartSection? section, long sizeLimit)
    {
        try
        {
            // ReSharper disable once UseAwaitUsing
            await using var memoryStream = new MemoryStream();
            // This throw lands in the catch below, so a null section surfaces as a bad-request
            // error, not an argument error.
            if (section == null) throw new ArgumentNullException(nameof(section));
            var buffer = new byte[81920];
            int bytesRead;
            while ((bytesRead = await section.Body.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await memoryStream.WriteAsync(buffer, 0, bytesRead);
                if (memoryStream.Length > sizeLimit) break;
            }

            // Check if the file is empty or exceeds the size limit.
            if (memoryStream.Length == 0)
            {
                // An empty file yields an empty array instead of an error, so callers must handle
                // zero length themselves.
                return Array.Empty<byte>();
            }

            // Reading stops once the buffered data passes sizeLimit, so memory use is bounded by
            // sizeLimit, not by the request size.
            if (memoryStream.Length > sizeLimit)
            {
                throw BadRequestException.FileSizeLimitExceeded(sizeLimit / 1048576L);
            }

            return memoryStream.ToArray();
        }
        catch
        {
            // Every failure, including the size-limit exception thrown just above, is replaced
            // here with the generic bad-request error.
            throw BadRequestException.RequestCannotBeProcessed();
        }
    }
}
