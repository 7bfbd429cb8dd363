using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Xunit;

namespace Welletec.Measurements.AUI.Tests;

public class MeasurementsViewTests
{
    private const string Data = """
        <measurements>
          <nature id="length" name="Длина">
            <units>
              <unit id="m" name="метр" designation="м" isBasic="true" />
              <unit id="mm" name="миллиметр" designation="мм" fromBasicFactor="1000" />
              <unit id="km" name="километр" designation="км" fromBasicFactor="0.001" />
            </units>
            <natures><nature id="width" name="Ширина" /></natures>
          </nature>
          <nature id="temperature" name="Температура">
            <units>
              <unit id="C" name="градус Цельсия" designation="°C" isBasic="true" />
              <unit id="F" name="градус Фаренгейта" designation="°F" fromBasicFormula="Param*1.8+32" toBasicFormula="(Param-32)/1.8" />
            </units>
          </nature>
        </measurements>
        """;

    private static MeasurementsVM CreateViewModel()
    {
        UnitsDirectory.Initialize(Data);
        return new MeasurementsVM();
    }

    [AvaloniaFact]
    public void TheControlsShowTheNaturesAndTheUnitsOfTheSelectedNature()
    {
        var viewModel = CreateViewModel();
        var natures = new NaturesTreeView();
        var units = new NatureUnitsListView();
        var window = new Window { Width = 640, Height = 360, DataContext = viewModel, Content = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*"), Children = { natures, units } } };
        Grid.SetColumn(units, 1);
        window.Show();

        var natureList = natures.GetLogicalDescendants().OfType<ListBox>().Single();
        Assert.Equal(["Длина", "Температура"], natureList.Items.Cast<NatureVM>().Select(item => item.Name));
        Assert.Equal("Длина", ((NatureVM)natureList.SelectedItem!).Name);

        // 2 m entered in the basic unit show as 2000 mm and 0.002 km.
        viewModel.SelectedNature.ValueForConvert = 2;
        var unitList = units.GetLogicalDescendants().OfType<ListBox>().Single();
        var shown = unitList.Items.Cast<UnitVM>().ToDictionary(item => item.Id, item => item.ConvertedValue);
        Assert.Equal(3, shown.Count);
        Assert.Equal(2000.ToString(), shown["MM"]);
        Assert.Equal(0.002.ToString(System.Globalization.CultureInfo.CurrentUICulture), shown["KM"]);
        // Each unit is headed by the common "Designation" label (047's resources).
        Assert.Equal(["Обозначение", "Обозначение", "Обозначение"], units.GetVisualDescendants().OfType<Welletec.Avalonia.Controls.HeadingBlock>().Select(heading => heading.Text));

        // Expanding a nature puts its sub-natures right after it.
        viewModel.SelectedNature.IsExpanded = true;
        Assert.Equal(["Длина", "Ширина", "Температура"], natureList.Items.Cast<NatureVM>().Select(item => item.Name));

        var frame = window.CaptureRenderedFrame();
        frame?.Save(Path.Combine(Path.GetTempPath(), "welletec-measurements-aui.png"));
    }

    [AvaloniaFact]
    public void FormulaUnitsConvertAndTheFilterKeepsMatchingUnitsOnly()
    {
        var viewModel = CreateViewModel();
        var temperature = viewModel.Natures.Single(item => item.Id == "TEMPERATURE");
        viewModel.SelectedNature = temperature;
        temperature.ValueForConvert = 100;
        Assert.Equal("212", temperature.Units.Single(item => item.Id == "F").ConvertedValue);

        // Converting from °F goes through the basic unit by the to-basic formula.
        temperature.UnitForConvert = temperature.Units.Single(item => item.Id == "F");
        Assert.Equal(37.77778.ToString(System.Globalization.CultureInfo.CurrentUICulture), temperature.Units.Single(item => item.Id == "C").ConvertedValue);

        viewModel.VisibilityFilter.FilteringObject = FilteringObject.Unit;
        viewModel.VisibilityFilter.Text = "милли";
        var length = Assert.Single(viewModel.FilteredNatures);
        Assert.Equal(["MM"], length.FilteredUnits.Select(item => item.Id));
        Assert.Equal(["MM"], viewModel.AllFilteredUnits.Select(item => item.Id));
    }

    [Fact]
    public void ValuesAreFormattedWithoutTrailingZerosAndTinyOnesInExponentForm()
    {
        var configuration = new Configuration();
        var culture = System.Globalization.CultureInfo.InvariantCulture;

        Assert.Equal("12.5", configuration.FormatValue(12.5, culture));
        Assert.Equal("3", configuration.FormatValue("3.000", culture));
        Assert.Equal("1E-006", configuration.FormatValue(0.000001, culture));
        Assert.Equal("abc", configuration.FormatValue("abc", culture));
    }
}
