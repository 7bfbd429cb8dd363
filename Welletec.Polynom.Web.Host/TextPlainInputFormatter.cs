using System.Text;
using Microsoft.AspNetCore.Mvc.Formatters;

namespace Welletec.Polynom.Web.Host;

/// <summary>
/// Reads a text/plain body into a string parameter (the refresh token of UpdateToken, an object's location).
/// </summary>
public class TextPlainInputFormatter : TextInputFormatter
{
    public TextPlainInputFormatter()
    {
        SupportedMediaTypes.Add("text/plain");
        SupportedEncodings.Add(Encoding.UTF8);
    }

    protected override bool CanReadType(Type type) => type == typeof(string);

    public override async Task<InputFormatterResult> ReadRequestBodyAsync(InputFormatterContext context, Encoding encoding)
    {
        using var reader = new StreamReader(context.HttpContext.Request.Body, encoding);
        return await InputFormatterResult.SuccessAsync(await reader.ReadToEndAsync());
    }
}
