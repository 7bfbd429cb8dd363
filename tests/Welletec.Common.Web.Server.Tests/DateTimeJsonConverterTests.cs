using System.Globalization;
using System.Text.Json;
using Welletec.Common.Web.Converters;
using Xunit;

namespace Welletec.Common.Web.Server.Tests;

/// <summary>
/// The default converter takes its pattern from the current culture and must read back what it writes.
/// </summary>
public class DateTimeJsonConverterTests
{
    [Fact]
    public void DefaultConverter_ReadsBackItsOwnText_UnderRussianCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var options = new JsonSerializerOptions { Converters = { new DateTimeJsonConverter() } };
            var date = new DateTime(2026, 12, 14, 19, 45, 30);

            var read = JsonSerializer.Deserialize<DateTime>(JsonSerializer.Serialize(date, options), options);

            Assert.Equal(date, read);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
