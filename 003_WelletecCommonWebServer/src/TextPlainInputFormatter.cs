/*
 * Lets controller actions bind a raw text/plain request body to a string parameter, such as the
 * location and archive bodies in the maintenance controller.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Formatters;

namespace Welletec.Common.Web.Server
{
  internal class TextPlainInputFormatter : InputFormatter
  {
    private const string CONTENT_TYPE = "text/plain";

    public TextPlainInputFormatter()
    {
      SupportedMediaTypes.Add(CONTENT_TYPE);
    }

    public override async Task<InputFormatterResult> ReadRequestBodyAsync(InputFormatterContext context)
    {
      var request = context.HttpContext.Request;
      using var reader = new StreamReader(request.Body);
      
      // The whole body becomes one string, and an empty body gives an empty string rather than a
      // failure. StreamReader uses its default UTF-8 decoding here, not any charset given in the
      // header.
      var content = await reader.ReadToEndAsync();
      return await InputFormatterResult.SuccessAsync(content);
    }

    public override bool CanRead(InputFormatterContext context)
    {
      var contentType = context.HttpContext.Request.ContentType;
      // A prefix match, so "text/plain; charset=utf-8" is accepted as well; a missing content type
      // is refused.
      return !string.IsNullOrEmpty(contentType) && contentType.StartsWith(CONTENT_TYPE);
    }
  }
}
