// Error of a web API call, made from an unsuccessful response.
using System.Net;

namespace Welletec.Common.Web.Extensions;

public class WebApiClientException : Exception
{
    public WebApiClientException(string message, HttpStatusCode statusCode) : base(message)
    {
        StatusCode = statusCode;
    }

    public HttpStatusCode StatusCode { get; }
}

public static class HttpResponseMessageExtensions
{
    /// <summary>
    /// The message is the given one, else the response body, else the status reason.
    /// </summary>
    public static async Task<WebApiClientException> ToWebApiClientExceptionAsync(this HttpResponseMessage response, string? message = null, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(message))
            message = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
        if (string.IsNullOrEmpty(message))
            message = $"{(int)response.StatusCode} {response.ReasonPhrase}";
        return new WebApiClientException(message, response.StatusCode);
    }
}
