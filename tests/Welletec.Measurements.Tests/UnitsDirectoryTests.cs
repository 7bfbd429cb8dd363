using System.Net;
using System.Text;
using Welletec.Measurements;
using Xunit;

namespace Welletec.Measurements.Tests;

public class UnitsDirectoryTests
{
    internal const string Data = """
        <measurements>
          <nature id="length" name="Длина">
            <units>
              <unit id="m" name="метр" designation="м" isBasic="true" OKEICode="6" />
              <unit id="mm" name="миллиметр" designation="мм" fromBasicFactor="1000" />
              <unit id="km" name="километр" designation="км" fromBasicFactor="0.001" />
            </units>
            <natures><nature id="width" name="Ширина" /></natures>
          </nature>
          <nature id="temperature" name="Температура">
            <units>
              <unit id="C" isBasic="true" />
              <unit id="F" fromBasicFormula="Param*1.8+32" toBasicFormula="(Param-32)/1.8" />
            </units>
          </nature>
          <nature id="nounits" />
        </measurements>
        """;

    [Fact]
    public void FindsNaturesAndUnitsByIdInAnyCase()
    {
        var directory = new UnitsDirectory(Data);

        Assert.Equal(["LENGTH", "TEMPERATURE"], directory.Natures.Select(item => item.Id));
        Assert.Equal("Длина", directory.FindNature("Length").Name);
        // A unit's id gives its nature, a nature's id its basic unit; a nested nature is found too.
        Assert.Equal("LENGTH", directory.FindNature("mm").Id);
        Assert.Equal("M", directory.FindUnit("length").Id);
        Assert.Equal("LENGTH", directory.FindNature("width").Owner.Id);
        Assert.Equal("006", directory.FindUnit("m").Attributes["OKEICode"].Value);
        Assert.Null(directory.FindUnit("nounits"));
    }

    [Fact]
    public void ConvertsThroughTheBasicUnitByFactorOrFormula()
    {
        var directory = new UnitsDirectory(Data);
        var millimetre = directory.FindUnit("mm");
        var celsius = directory.FindUnit("C");

        Assert.Equal(0.005, millimetre.Convert(5000, "km"), 12);
        Assert.Equal(5.0, millimetre.Convert(5000.0, fromBasic: false), 12);
        Assert.Equal(212.0, celsius.Convert(100, "F"), 9);
        Assert.Equal(100.0, directory.FindUnit("F").Convert(212, celsius), 9);
        // Ranges and tolerances are converted part by part.
        Assert.Equal("32 - 212", celsius.Convert("0 - 100", "F"));
        Assert.Equal("0.01(-0.001;0.002)", millimetre.Convert("10(-1;2)", "m"));
        Assert.Throws<ArgumentOutOfRangeException>(() => millimetre.Convert(1, "F"));
    }

    [Fact]
    public void MalformedDataGivesAnEmptyDirectory()
    {
        Assert.Equal(0, new UnitsDirectory("<measurements><nature").Natures.Count);
    }

    [Fact]
    public async Task InitializeAsyncMergesTheMeasurementsOfTheProductServers()
    {
        using var listener = new HttpListener();
        var port = Random.Shared.Next(20000, 60000);
        var url = $"http://127.0.0.1:{port}";
        listener.Prefixes.Add(url + "/");
        listener.Start();
        var requests = new List<string>();
        var server = Task.Run(async () =>
        {
            for (var i = 0; i < 2; i++)
            {
                var context = await listener.GetContextAsync();
                using var reader = new StreamReader(context.Request.InputStream);
                requests.Add(context.Request.Url!.AbsolutePath + " " + await reader.ReadToEndAsync());
                var body = context.Request.Url.AbsolutePath == "/api/products-kits/get-snapshot"
                    ? $$$"""{"productsKits":[{"products":[{"id":"27188154-5086-4f1d-ae78-b63914f4acc0","webServer":{"remoteAddress":"{{{url}}}/"},"database":{"configuration":"measures"}}]}]}"""
                    : """{"entities":[{"code":"len","name":"Length","units":[{"code":"m","isBasic":true},{"code":"cm","fromBasicFactor":"100"}]}]}""";
                var bytes = Encoding.UTF8.GetBytes(body);
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        });
        Environment.SetEnvironmentVariable("WELLETEC_CAS_URL", url);
        try
        {
            await UnitsDirectory.InitializeAsync();
        }
        finally
        {
            Environment.SetEnvironmentVariable("WELLETEC_CAS_URL", null);
        }
        await server;

        Assert.Equal(["/api/products-kits/get-snapshot ", """/api/v1/measure/get-all {"Data":"measures"}"""], requests);
        Assert.Equal(250.0, UnitsDirectory.Instance.FindUnit("cm").Convert(2.5, fromBasic: true), 9);
        await Assert.ThrowsAsync<InvalidOperationException>(() => UnitsDirectory.InitializeAsync());
    }
}
