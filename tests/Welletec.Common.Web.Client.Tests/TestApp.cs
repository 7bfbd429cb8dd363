using Avalonia;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Themes.Fluent;

[assembly: AvaloniaTestApplication(typeof(Welletec.Common.Web.Client.Tests.TestApp))]

namespace Welletec.Common.Web.Client.Tests;

/// <summary>Headless application with the Fluent theme and the Welletec resources the dialogs use.</summary>
public class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
        .UseSkia()
        .WithInterFont()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new StyleInclude(new Uri("avares://Welletec.Common.Web.Client.Tests")) { Source = new Uri("avares://Welletec.Avalonia/Themes/Theme.axaml") });
    }
}
