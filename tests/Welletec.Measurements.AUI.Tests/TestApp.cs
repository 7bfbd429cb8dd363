using Avalonia;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Welletec.Measurements.AUI.Tests.TestApp))]

namespace Welletec.Measurements.AUI.Tests;

/// <summary>Headless application with the Fluent theme and the Welletec resources the views use.</summary>
public class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
        .UseSkia()
        .WithInterFont()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new StyleInclude(new Uri("avares://Welletec.Measurements.AUI.Tests")) { Source = new Uri("avares://Welletec.Avalonia/Themes/Theme.axaml") });
    }
}
