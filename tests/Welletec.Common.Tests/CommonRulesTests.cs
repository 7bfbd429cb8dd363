using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Welletec.Extensions;
using Xunit;

namespace Welletec.Common.Tests;

/// <summary>
/// Rules of Welletec.Common that other parts rest on.
/// </summary>
public class CommonRulesTests
{
    [Fact]
    public void LicenceCheckRefusesWithoutKey()
    {
        // No dongle and no licence: the protection must never report success.
        var protect = new Protect(1, 2);
        Assert.Equal(ProtectStatus.Fail, protect.Login());
        Assert.Equal(ProtectStatus.Fail, protect.GetStatus());
        Assert.Equal(ProtectStatus.Fail, new ActiveProtect(1, 2).SingleCheckStatus());
    }

    [Fact]
    public void StreamValuesRoundTrip()
    {
        using var stream = new MemoryStream();
        stream.Write(-5);
        stream.Write(2.5);
        stream.Write(12.34m);
        stream.Write("Текст");
        stream.Write((string)null);
        stream.Write((ushort)7);
        stream.Position = 0;

        Assert.Equal(-5, stream.ReadInt32());
        Assert.Equal(2.5, stream.ReadDouble());
        Assert.Equal(12.34m, stream.ReadDecimal());
        Assert.Equal("Текст", stream.ReadString());
        Assert.Null(stream.ReadString());
        Assert.Equal((ushort)7, stream.ReadUInt16());
        Assert.Throws<EndOfStreamException>(() => stream.ReadInt32());
    }

    [Fact]
    public void TextResourceIsFoundByProjectPath()
    {
        var script = typeof(Protect).Assembly.GetTextResource("Profiles\\Repositories\\PostgreSQL\\CreateSchema.sql");
        Assert.Contains("CREATE TABLE", script);
        Assert.Throws<FileNotFoundException>(() => typeof(Protect).Assembly.GetTextResource("Missing.sql"));
    }

    [Fact]
    public void NumbersCompareAndFormat()
    {
        Assert.True((0.1 + 0.2).AlmostEquals(0.3));
        Assert.False(1.0.AlmostEquals(1.01));
        Assert.True(1.004.AlmostEquals(1.0, 2));
        Assert.Equal("0.00000012", 1.2e-7.ToLongString(CultureInfo.InvariantCulture));

        var sorted = new[] { "a10", "a2", "A1" }.OrderBy(item => item, new StringLogicalComparer()).ToArray();
        Assert.Equal(new[] { "A1", "a2", "a10" }, sorted);
    }

    [Fact]
    public void AnglesParseAndConvert()
    {
        var angle = (Angle)TypeDescriptor.GetConverter(typeof(Angle)).ConvertFrom(null, CultureInfo.InvariantCulture, "30°30'");
        Assert.Equal(30.5, angle.Value, 10);
        Assert.Equal("30°30'0\"", angle.ToString("D", CultureInfo.InvariantCulture));
    }

    [Fact]
    public void AngleComponentsFollowTheValue()
    {
        var angle = new Angle(2.05);
        Assert.Equal((2u, (byte)3), (angle.Degrees, angle.Minutes));
        Assert.Equal(0, angle.Seconds, 6);
        Assert.Equal("10°12'0\"", new Angle(10.2).ToString("D2", CultureInfo.InvariantCulture));
        Assert.Equal(15.5, Angle.Parse("30°30'15,5\"", new CultureInfo("ru-RU")).Seconds, 10);
    }

    [Fact]
    public void VersionsParseEveryPart()
    {
        var version = VersionInfo.Parse("1.2.345");
        Assert.Equal((1, 2, 345, 0), (version.Major, version.Minor, version.ServicePack, version.Build));
    }

    [Fact]
    public void LocationsReadProviderConnectionStrings()
    {
        var location = new Welletec.Data.RepositoryLocation("Provider=SQLOLEDB;Data Source=tcp:db1,1433;Initial Catalog=Db");
        Assert.Equal("mssql", location.Provider);
        Assert.Equal("Data Source=tcp:db1,1433;Initial Catalog=Db;Encrypt=False", location.Parameters);
    }

    [Fact]
    public void JsonDecodesObjectsArraysAndTrailingCommas()
    {
        var data = (Dictionary<string, object>)JsonParser.Decode("{ \"name\": \"a\\\"b\", \"items\": [1, 2.5, true, null,], }");
        Assert.Equal("a\"b", data["name"]);
        Assert.Equal(new object[] { 1L, 2.5, true, null }, ((ArrayList)data["items"]).ToArray());
        Assert.Throws<FormatException>(() => JsonParser.Decode("{\"a\": }"));
    }

    [Fact]
    public void RangesContainValuesAndRanges()
    {
        var range = new CharRange('a', 'e');
        Assert.Equal(5, range.Count);
        Assert.Equal("abcde", new string(range.ToArray()));
        Assert.True(new[] { range }.Contains('c'));
        Assert.False(new[] { range }.Contains('z'));
        Assert.True(range.Contains(new Range<char>('b', 'd')));
        Assert.False(range.Contains(new Range<char>('d', 'g')));
    }
}
