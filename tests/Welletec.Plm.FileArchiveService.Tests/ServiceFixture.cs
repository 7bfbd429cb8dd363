using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Welletec.Plm.FileArchiveService.Tests;

/// <summary>
/// Generates the certificates with the program's own --generate-certs job into certs/ (where the shipped
/// etc/settings.json points), then runs the service as Program builds it on a free 127.0.0.1 port.
/// </summary>
public sealed class ServiceFixture : IAsyncLifetime
{
    private IHost _host = null!;
    public string CertDir { get; } = Path.Combine(AppContext.BaseDirectory, "certs");
    public string VarPath { get; } = Path.Combine(Path.GetTempPath(), "welletec-fa-" + Guid.NewGuid().ToString("N"));
    public Uri BaseAddress { get; private set; } = null!;
    public X509Certificate2 ServerCert { get; private set; } = null!;
    public X509Certificate2 ClientCert { get; private set; } = null!;
    public IServiceProvider Services => _host.Services;

    public async Task InitializeAsync()
    {
        Program.Main(["--generate-certs", "127.0.0.1", CertDir]);
        ServerCert = X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(CertDir, "server.pfx"), null);
        ClientCert = X509CertificateLoader.LoadPkcs12FromFile(Path.Combine(CertDir, "client.pfx"), null);

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        _host = Program.CreateHostBuilder(["--port", port.ToString(), "--varPath", VarPath]).Build();
        await _host.StartAsync();
        BaseAddress = new Uri($"https://127.0.0.1:{port}/");
    }

    public HttpClient CreateClient(bool withClientCertificate = true)
    {
        var handler = new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (_, cert, _, _) => cert?.Thumbprint == ServerCert.Thumbprint,
        };
        if (withClientCertificate)
            handler.ClientCertificates.Add(ClientCert);
        return new HttpClient(handler) { BaseAddress = BaseAddress };
    }

    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
        Directory.Delete(VarPath, true);
    }
}
