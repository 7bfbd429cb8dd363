// text/plain output of the server's actions: a string or number is written as its text.
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Mvc.Formatters;

namespace Welletec.Common.Web.Formatters;

public class TextPlainOutputFormatter : TextOutputFormatter
{
    public TextPlainOutputFormatter()
    {
        SupportedMediaTypes.Add("text/plain");
        SupportedEncodings.Add(Encoding.UTF8);
    }

    protected override bool CanWriteType(Type? type)
        => type != null && (type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(Guid) || type == typeof(decimal));

    public override Task WriteResponseBodyAsync(OutputFormatterWriteContext context, Encoding selectedEncoding)
        => context.HttpContext.Response.WriteAsync(Convert.ToString(context.Object is Enum value ? Convert.ToInt64(value) : context.Object, CultureInfo.InvariantCulture) ?? string.Empty, selectedEncoding);
}
