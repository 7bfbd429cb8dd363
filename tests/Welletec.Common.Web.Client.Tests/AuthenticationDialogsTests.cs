using System.Net;
using System.Net.Http.Json;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Integration;
using Welletec.Common.Web.Integration.AUI;
using Xunit;
using AuiResources = Welletec.Common.Web.Integration.AUI.Resources;
using AuthenticationManager = Welletec.Common.Web.Integration.AuthenticationManager;

namespace Welletec.Common.Web.Client.Tests;

public class AuthenticationDialogsTests
{
    /// <summary>Answers the dialogs' requests on 127.0.0.1 as the Common web server does, by path.</summary>
    private sealed class FakeServer : IDisposable
    {
        private readonly HttpListener _Listener = new();

        public FakeServer(Func<string, string, (HttpStatusCode Status, object Body)> answer)
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = $"http://127.0.0.1:{port}/";
            _Listener.Prefixes.Add(Address);
            _Listener.Start();
            _ = Task.Run(async () =>
            {
                while (_Listener.IsListening)
                {
                    var context = await _Listener.GetContextAsync();
                    var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                    Paths.Add(context.Request.Url!.AbsolutePath);
                    var (status, value) = answer(context.Request.Url.AbsolutePath, body);
                    context.Response.StatusCode = (int)status;
                    if (value is not null)
                    {
                        context.Response.ContentType = "application/json";
                        await System.Text.Json.JsonSerializer.SerializeAsync(context.Response.OutputStream, value, value.GetType());
                    }
                    context.Response.Close();
                }
            });
        }

        public string Address { get; }

        public System.Collections.Concurrent.ConcurrentBag<string> Paths { get; } = new();

        public void Dispose() => _Listener.Close();
    }

    /// <summary>Runs the UI jobs until <paramref name="done"/> holds (the server answers on another thread).</summary>
    private static void RunUntil(Func<bool> done)
    {
        var stopAt = DateTime.UtcNow.AddSeconds(10);
        do
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(10);
        } while (!done() && DateTime.UtcNow < stopAt);
    }

    private static readonly ProductsKitDto Kit = new() { Id = Guid.NewGuid(), Name = "Основной комплект" };

    private static string ErrorText(Window dialog) => string.Join("|", dialog.GetLogicalDescendants().OfType<TextBlock>()
        .Where(item => item.IsEffectivelyVisible && item.Parent?.Parent is Border).Select(item => item.Text));

    private static void Save(Window window, string name)
    {
        Dispatcher.UIThread.RunJobs();
        window.CaptureRenderedFrame();
        window.CaptureRenderedFrame()?.Save(Path.Combine(Path.GetTempPath(), name));
    }

    [AvaloniaFact]
    public async Task TheAuthenticationDialogChecksTheNameSignsInAndCloses()
    {
        using var server = new FakeServer((path, body) => path switch
        {
            "/api/products-kits/get-all" => (HttpStatusCode.OK, new List<ProductsKitDto> { Kit }),
            "/api/auth/login" when body.Contains("\"wrong\"") =>
                (HttpStatusCode.BadRequest, new AuthErrorDto { Error = "invalid_grant", ErrorDescription = "Неверное имя или пароль." }),
            "/api/auth/login" => (HttpStatusCode.OK, new AuthResponseDto { AccessToken = "token", RefreshToken = "refresh", ExpiresIn = 60 }),
            "/api/auth/get-session" => (HttpStatusCode.OK, new UserSessionDto()),
            _ => (HttpStatusCode.NotFound, null)
        });
        var manager = new AuthenticationManager(server.Address);
        var owner = new Window();
        owner.Show();
        var dialog = new AuthenticationDialog(manager);
        var result = dialog.ShowDialog<bool>(owner);
        var kits = dialog.GetLogicalDescendants().OfType<ComboBox>().Single();
        RunUntil(() => kits.SelectedItem is not null);
        Assert.Equal(Kit, Assert.Single(kits.ItemsSource!.Cast<ProductsKitDto>()));
        var labels = dialog.GetLogicalDescendants().OfType<TextBlock>().Select(item => item.Text).ToList();
        Assert.Contains("Имя пользователя", labels); Assert.Contains("Пароль", labels);

        // An empty user name is refused by the dialog itself, before the server is asked.
        var boxes = dialog.GetLogicalDescendants().OfType<TextBox>().ToList();
        boxes[0].Text = "";
        var connect = dialog.GetLogicalDescendants().OfType<Button>().Single();
        connect.Command!.Execute(null);
        RunUntil(() => ErrorText(dialog) != "");
        Assert.Equal(AuiResources.UserNameNotSpecified, ErrorText(dialog));
        Assert.DoesNotContain("/api/auth/login", server.Paths);
        Save(dialog, "welletec-authentication-dialog.png");

        // The server's refusal is shown as its description.
        boxes[0].Text = "admin";
        boxes[1].Text = "wrong";
        connect.Command.Execute(null);
        RunUntil(() => ErrorText(dialog) != AuiResources.UserNameNotSpecified && ErrorText(dialog) != "");
        Assert.Equal("Неверное имя или пароль.", ErrorText(dialog));

        boxes[1].Text = "secret";
        connect.Command.Execute(null);
        RunUntil(() => result.IsCompleted);
        Assert.True(await result);
        Assert.Equal("Bearer token", manager.HttpClient.DefaultRequestHeaders.Authorization!.ToString());
    }

    [AvaloniaFact]
    public async Task TheChangePasswordDialogNeedsMatchingPasswordsAndClosesWhenTheServerTakesIt()
    {
        var sessionId = Guid.NewGuid();
        string sent = null;
        using var server = new FakeServer((path, body) =>
        {
            sent = body;
            return (HttpStatusCode.OK, null);
        });
        var owner = new Window();
        owner.Show();
        var dialog = new ChangePasswordDialog(new AuthenticationManager(server.Address), sessionId);
        var result = dialog.ShowDialog<bool>(owner);
        Dispatcher.UIThread.RunJobs();

        var boxes = dialog.GetLogicalDescendants().OfType<TextBox>().ToList();
        boxes[0].Text = "New-Password-1";
        boxes[1].Text = "New-Password-2";
        var change = dialog.GetLogicalDescendants().OfType<Button>().Single();
        change.Command!.Execute(null);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(AuiResources.PasswordsDoNotMatch, ErrorText(dialog));
        Assert.Null(sent);
        Save(dialog, "welletec-change-password-dialog.png");

        boxes[1].Text = "New-Password-1";
        change.Command.Execute(null);
        RunUntil(() => result.IsCompleted);
        Assert.True(await result);
        Assert.Contains(sessionId.ToString(), sent);
        Assert.Equal("New-Password-1", dialog.NewPassword);
    }

    [AvaloniaFact]
    public void ASecondFactorRegistrationRequestOpensTheRegistrationDialogAndClosingItCancels()
    {
        using var server = new FakeServer((path, body) => path switch
        {
            "/api/products-kits/get-all" => (HttpStatusCode.OK, new List<ProductsKitDto> { Kit }),
            "/api/auth/login" => ((HttpStatusCode)498, new Auth2RegistrationRequestDto { SessionId = Guid.NewGuid(), Payload = "p", ExpiredAt = DateTime.UtcNow.AddSeconds(60) }),
            _ => (HttpStatusCode.NotFound, null)
        });
        var owner = new Window();
        owner.Show();
        var dialog = new AuthenticationDialog(new AuthenticationManager(server.Address));
        dialog.ShowDialog<bool>(owner);
        var kits = dialog.GetLogicalDescendants().OfType<ComboBox>().Single();
        RunUntil(() => kits.SelectedItem is not null);
        dialog.GetLogicalDescendants().OfType<TextBox>().First().Text = "admin";
        dialog.GetLogicalDescendants().OfType<Button>().Single().Command!.Execute(null);

        SecondFactorRegistrationDialog registration = null;
        RunUntil(() => (registration = dialog.OwnedWindows.OfType<SecondFactorRegistrationDialog>().FirstOrDefault()) is not null
                       && ErrorText(registration) != "");
        // The stand-in's store holds no GOST certificate, so none is offered and none can be registered.
        Assert.Equal(AuiResources.NoCertificates, ErrorText(registration));
        registration!.GetLogicalDescendants().OfType<Button>().Single().Command!.Execute(null);
        RunUntil(() => ErrorText(registration) != AuiResources.NoCertificates);
        Assert.Equal(AuiResources.CertificateNotSelected, ErrorText(registration));
        Save(registration, "welletec-second-factor-registration-dialog.png");

        registration.Close();
        RunUntil(() => ErrorText(dialog) != "");
        Assert.Equal(Welletec.Common.Web.Integration.Resources.AuthenticationCancelled, ErrorText(dialog));
    }
}
