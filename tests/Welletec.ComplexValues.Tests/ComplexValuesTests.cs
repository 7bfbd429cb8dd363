using System.Text.Json;
using Welletec.ComplexValues;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Measurements;
using Xunit;

namespace Welletec.ComplexValues.Tests;

public class ComplexValuesTests
{
    private static IEnumerable<ComplexValue> Samples() =>
    [
        new DoubleValue { Value = 2.5, Precision = 1, MeasurementUnitId = "MM" },
        new StringValue { Value = "болт М8" },
        new IntegerValue { Value = -7 },
        new AngleValue { Value = 30, UpperDeviation = 0.5, TextBefore = "α" },
        new ReferenceValue { Value = "doc-42" },
    ];

    [Fact]
    public void FactoryRecreatesValuesFromBytesJsonDtoAndCopies()
    {
        foreach (var value in Samples())
        {
            var type = ComplexValueConverter.ToComplexValueType(value);
            var dto = ComplexValueConverter.ToDto(value);

            Assert.Equal(value, ComplexValueFactory.CreateFromByteArray(type, value.ToByteArray()));
            Assert.Equal(value, ComplexValueFactory.CreateFromJson(type, JsonSerializer.Serialize(dto, dto.GetType())));
            Assert.Equal(value, ComplexValueFactory.CreateFromDto(dto));
            var copy = ComplexValueFactory.CreateCopy(value);
            Assert.Equal(value, copy);
            Assert.NotSame(value, copy);
            Assert.Equal(type, ComplexValueConverter.ToComplexValueType(ComplexValueFactory.CreateByType(type)));
        }
        var error = Assert.Throws<UnknownComplexValueTypeException>(() => ComplexValueFactory.CreateByType((ComplexValueType)99));
        Assert.Equal("Тип сложного значения с идентификатором 99 не найден.", error.Message);
    }

    [Fact]
    public void ToDtoCarriesTheValueAndMeasurementUnit()
    {
        var dto = Assert.IsType<DoubleValueDto>(ComplexValueConverter.ToDto(new DoubleValue { Value = 2.5, MeasurementUnitId = "MM" }));

        Assert.Equal((2.5, "MM"), (dto.Value, dto.MeasurementUnitId));
        Assert.Throws<UnknownComplexValueTypeException>(() => ComplexValueConverter.ToDto(null));
    }

    [Fact]
    public void ConvertFollowsTheTypeRules()
    {
        Assert.Equal(42, Assert.IsType<IntegerValue>(ComplexValueConverter.Convert(new StringValue { Value = "42" }, ComplexValueType.Integer)).Value);
        Assert.Equal("2.5", Assert.IsType<StringValue>(ComplexValueConverter.Convert(new DoubleValue { Value = 2.5 }, ComplexValueType.String)).Value);
        Assert.False(Assert.IsType<BooleanValue>(ComplexValueConverter.Convert(new IntegerValue(), ComplexValueType.Boolean)).Value);
        // A variant is unwrapped before converting.
        var variant = Assert.IsType<VariantValue>(ComplexValueConverter.Convert(new DoubleValue { Value = 3 }, ComplexValueType.Variant));
        Assert.Equal(3.0, Assert.IsType<DoubleValue>(ComplexValueConverter.Convert(variant, ComplexValueType.Double)).Value);

        Assert.False(ComplexValueConverter.CanConvert(new DoubleValue(), ComplexValueType.DateTime));
        Assert.False(ComplexValueConverter.CanConvert(new StringValue { Value = "abc" }, ComplexValueType.Integer));
        var notANumber = Assert.Throws<InvalidOperationException>(() => ComplexValueConverter.Convert(new StringValue { Value = "abc" }, ComplexValueType.Integer));
        Assert.Equal("Не удалось преобразовать строку в целое число.", notANumber.Message);
        var unsupported = Assert.Throws<InvalidOperationException>(() => ComplexValueConverter.Convert(new DoubleValue(), ComplexValueType.Binary));
        Assert.Equal("Не удалось преобразовать сложное значение.", unsupported.Message);
    }

    [Fact]
    public void ConvertToUnwrapsAVariant()
    {
        var variant = ComplexValueConverter.Convert(new DoubleValue { Value = 3 }, ComplexValueType.Variant);

        Assert.True(ComplexValueConverter.CanConvertTo<DoubleValue>(variant));
        Assert.Equal(3.0, ComplexValueConverter.ConvertTo<DoubleValue>(variant).Value);
    }

    [Fact]
    public void APrecisionAbove15DigitsStillFormats()
    {
        var culture = System.Globalization.CultureInfo.InvariantCulture;

        Assert.Equal("2.5", new DoubleValue { Value = 2.5, Precision = 16 }.ToString("S", culture));
        Assert.Equal("2.5", new MeasurandValue { Value = 2.5, Precision = 16 }.ToString("S", culture));
    }

    [Fact]
    public void ADateConvertsToTextAsItsShortDate()
    {
        var date = new DateTimeValue { Value = new DateTime(2024, 3, 15, 10, 30, 0) };

        Assert.True(ComplexValueConverter.CanConvert(date, ComplexValueType.String));
        var text = Assert.IsType<StringValue>(ComplexValueConverter.Convert(date, ComplexValueType.String)).Value;
        Assert.Equal(date.ToString(), text);
        Assert.Contains("2024", text);
        // A DateTime format is still a DateTime format.
        Assert.Equal("2024-03-15", date.ToString("yyyy-MM-dd", null));
    }

    [Fact]
    public void CompareUsesTheCommonComparisonMethods()
    {
        var value = new DoubleValue { Value = 2.5 };

        Assert.True(value.Compare(3.0, ComparisonMethod.Less));
        Assert.True(value.Compare(new DoubleValue { Value = 2.5 }, ComparisonMethod.GreaterOrEquals));
        Assert.False(value.Compare(2.5, ComparisonMethod.NotEquals));
        Assert.True(new StringValue { Value = "болт М8" }.Compare("М8", ComparisonMethod.Contains));
        Assert.True(new ReferenceValue { Value = "doc-42" }.Compare("x", ComparisonMethod.NotContains));
        Assert.Throws<UnsupportedComparisonMethodException>(() => value.Compare(1.0, ComparisonMethod.Intersect));
    }

    [Fact]
    public void ShowsTheUnitDesignationFromTheUnitsDirectory()
    {
        UnitsDirectory.Initialize("""<measurements><nature id="L" name="Длина"><units><unit id="M" isBasic="true" designation="м" /><unit id="MM" designation="мм" fromBasicFactor="1000" /></units></nature></measurements>""");

        Assert.Equal("2.5\u00A0мм", new DoubleValue { Value = 2.5, MeasurementUnitId = "MM" }.ToString("S", System.Globalization.CultureInfo.InvariantCulture));
    }
}
