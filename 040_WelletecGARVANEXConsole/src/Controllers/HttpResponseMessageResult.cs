/*
 * Adapts an HttpResponseMessage into an MVC action result, so a controller can return a response
 * obtained elsewhere as its own. When executed, it copies the status code, then the message
 * headers and content headers, then streams the content body into the outgoing response.
 */
namespace Welletec.GARVANEX.Console.Controllers;

using Microsoft.AspNetCore.Mvc;
using System.Net.Http;
using System.Threading.Tasks;

public class HttpResponseMessageResult : IActionResult
{
    private readonly HttpResponseMessage _responseMessage;

    public HttpResponseMessageResult(HttpResponseMessage responseMessage)
    {
        _responseMessage = responseMessage;
    }

    public async Task ExecuteResultAsync(ActionContext context)
    {

        context.HttpContext.Response.StatusCode = (int)_responseMessage.StatusCode;

        foreach (var header in _responseMessage.Headers)
        {
            // TryAdd keeps any header already set on the response, so message headers win over
            // content headers of the same name.
            context.HttpContext.Response.Headers.TryAdd(header.Key, header.Value.ToArray());
        }

        if (_responseMessage.Content != null)
        {
            foreach (var header in _responseMessage.Content.Headers)
            {
                context.HttpContext.Response.Headers.TryAdd(header.Key, header.Value.ToArray());
            }

            using (var stream = await _responseMessage.Content.ReadAsStreamAsync())
            {
                await stream.CopyToAsync(context.HttpContext.Response.Body);
                await context.HttpContext.Response.Body.FlushAsync();
            }
        }
    }
}
