using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Welletec.Plm.FileArchiveService.Configuration;
using Welletec.Plm.FileArchiveService.Models;
using Welletec.Plm.FileArchiveService.Models.Backup;
using Welletec.Plm.FileArchiveService.Services;
using Welletec.Plm.FileArchiveService.Services.Backup;
using Xunit;

namespace Welletec.Plm.FileArchiveService.Tests;

public class FileArchiveServiceTests : IClassFixture<ServiceFixture>
{
    private static readonly byte[] Content = "hello-archive\n"u8.ToArray();
    private const long ContentCrc32 = 4156449826;
    private readonly ServiceFixture _service;
    private readonly HttpClient _client;

    public FileArchiveServiceTests(ServiceFixture service)
    {
        _service = service;
        _client = service.CreateClient();
    }

    private async Task<(Guid Id, string Name)> CreateArchiveAsync()
    {
        var id = Guid.NewGuid();
        var name = "fa-" + id.ToString("N")[..8];
        var response = await _client.PostAsJsonAsync($"filearchives/{id}", new { database = "db", name });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return (id, name);
    }

    private async Task<Guid> UploadAsync(Guid fa, string kind, object metadata, byte[]? hashOf = null)
    {
        var hash = Convert.ToHexString(SHA256.HashData(hashOf ?? Content));
        var created = await _client.PostAsJsonAsync($"{fa}/uploads", new { length = Content.Length, hash });
        Assert.Equal(HttpStatusCode.Created, created.StatusCode);
        var uploadId = created.Headers.Location!.Segments.Last();

        var body = new ByteArrayContent(Content);
        body.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsync($"{fa}/uploads/{uploadId}", body)).StatusCode);

        var saved = await _client.PostAsJsonAsync($"{fa}/{kind}?uploadId={uploadId}", metadata);
        var json = await saved.Content.ReadAsStringAsync();
        Assert.True(saved.IsSuccessStatusCode, json);
        return JsonDocument.Parse(json).RootElement.GetProperty("fileUid").GetGuid();
    }

    private static async Task<string> ErrorTitle(HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("title").GetString()!;
    }

    [Fact]
    public async Task GeneratedClientCertificate_IsIssuedByServerCertificate()
    {
        using var chain = new X509Chain();
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.Add(_service.ServerCert);
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        Assert.True(_service.ClientCert.HasPrivateKey && _service.ServerCert.HasPrivateKey);
        Assert.True(chain.Build(_service.ClientCert));
        Assert.Equal(HttpStatusCode.OK, (await _client.GetAsync("healthcheck")).StatusCode);
    }

    [Fact]
    public async Task RequestWithoutClientCertificate_IsRefused()
    {
        using var anonymous = _service.CreateClient(withClientCertificate: false);
        await Assert.ThrowsAsync<HttpRequestException>(() => anonymous.GetAsync("healthcheck"));
    }

    [Fact]
    public async Task FileArchive_CreateTwiceAndDeleteTwice()
    {
        var (fa, _) = await CreateArchiveAsync();
        Assert.Contains("уже существует", await ErrorTitle(await _client.PostAsJsonAsync($"filearchives/{fa}", new { database = "db", name = "x" })));
        Assert.Equal(HttpStatusCode.OK, (await _client.DeleteAsync($"filearchives/{fa}")).StatusCode);
        Assert.Equal($"Архив {fa} не найден", await ErrorTitle(await _client.DeleteAsync($"filearchives/{fa}")));
    }

    [Fact]
    public async Task ErrorResponse_HasNoStackTrace()
    {
        var response = await _client.DeleteAsync($"filearchives/{Guid.NewGuid()}");
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.False(JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.TryGetProperty("detail", out _));
    }

    [Fact]
    public async Task File_UploadReadUpdateMetadataDelete()
    {
        var (fa, name) = await CreateArchiveAsync();
        var file = await UploadAsync(fa, "files", new { filename = "a", directory = "d", extension = ".txt" });

        Assert.Equal(Content, await _client.GetByteArrayAsync($"{fa}/files/{file}"));
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsJsonAsync($"{fa}/files/metadata?contentGuid={file}", new { filename = "b", directory = "d", extension = ".txt" })).StatusCode);
        var metadata = File.ReadAllText(Path.Combine(_service.VarPath, name, "files", file.ToString(), "metadata.json"));
        Assert.Contains("\"filename\": \"b\"", metadata);

        Assert.Equal(HttpStatusCode.NoContent, (await _client.DeleteAsync($"{fa}/files/{file}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"{fa}/files/{file}")).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _client.DeleteAsync($"{fa}/files/{file}")).StatusCode);
    }

    [Fact]
    public async Task View_UploadReadUpdateMetadataDelete()
    {
        var (fa, name) = await CreateArchiveAsync();
        var view = await UploadAsync(fa, "views", new { extension = ".png", revisions = new[] { new { typeName = "t", productName = "p", version = "1", revisionNumber = "1" } } });

        Assert.Equal(Content, await _client.GetByteArrayAsync($"{fa}/views/{view}"));
        Assert.Equal(HttpStatusCode.OK, (await _client.PutAsJsonAsync($"{fa}/views/metadata?contentGuid={view}", new { extension = ".jpg", revisions = Array.Empty<object>() })).StatusCode);
        Assert.Contains(".jpg", File.ReadAllText(Path.Combine(_service.VarPath, name, "views", view.ToString(), "metadata.json")));
        Assert.Equal(HttpStatusCode.NoContent, (await _client.DeleteAsync($"{fa}/views/{view}")).StatusCode);
    }

    [Fact]
    public async Task Upload_ErrorPaths()
    {
        var (fa, name) = await CreateArchiveAsync();
        Assert.Equal($"Архив {Guid.Empty} не найден", await ErrorTitle(await _client.GetAsync($"{Guid.Empty}/files/{Guid.NewGuid()}")));

        var mismatch = await Assert.ThrowsAsync<Xunit.Sdk.TrueException>(() => UploadAsync(fa, "files", new { filename = "a", directory = "d", extension = ".txt" }, hashOf: [1]));
        Assert.Contains("Тег контрольной суммы", mismatch.Message);

        var created = await _client.PostAsJsonAsync($"{fa}/uploads", new { length = 5, hash = "00" });
        var uploadId = created.Headers.Location!.Segments.Last();
        Assert.Equal("Не завершённые загрузки", await ErrorTitle(await _client.PostAsJsonAsync($"{fa}/files?uploadId={uploadId}", new { filename = "a" })));
        Assert.Equal(HttpStatusCode.OK, (await _client.DeleteAsync($"{fa}/uploads/{uploadId}")).StatusCode);
        Assert.False(Directory.Exists(Path.Combine(_service.VarPath, name, "uploads", uploadId)));
    }

    [Fact]
    public async Task Backup_StartAndCheck()
    {
        var (fa, name) = await CreateArchiveAsync();
        var file = await UploadAsync(fa, "files", new { filename = "a", directory = "d", extension = ".txt" });
        var files = new[] { new { id = file, type = "File", description = "d", extension = ".txt", checksum = "1", checksumAlgorithm = "CRC-32", createdAt = DateTime.UtcNow, modifiedAt = DateTime.UtcNow } };

        var started = await _client.PostAsJsonAsync($"backup/{fa}", new { files, backupName = "b1" });
        Assert.Equal(HttpStatusCode.Created, started.StatusCode);
        var backupId = await started.Content.ReadFromJsonAsync<Guid>();
        var check = await _client.GetAsync($"backup/{backupId}/check");
        Assert.True(check.StatusCode is HttpStatusCode.OK or HttpStatusCode.NotFound);

        var backups = Path.Combine(_service.VarPath, name, "backups");
        for (var i = 0; i < 50 && !Directory.EnumerateFiles(backups, "b1-*.zip", SearchOption.AllDirectories).Any(); i++)
            await Task.Delay(100);
        Assert.Single(Directory.EnumerateFiles(backups, $"b1-{fa}.zip", SearchOption.AllDirectories));
        Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync($"backup/{Guid.NewGuid()}/check")).StatusCode);
        Assert.Equal($"Архив {Guid.Empty} не найден", await ErrorTitle(await _client.PostAsJsonAsync($"backup/{Guid.Empty}", new { files, backupName = "b" })));
    }

    private sealed class RecordingNotifications : INotificationService
    {
        public ConcurrentDictionary<Guid, (BackupResult Result, Guid[] FailedFiles)> Messages { get; } = new();
        public void Notify(BackupMessage message) => Messages[message.BackupId] = (message.BackupResult, message.FileExceptions.Keys.ToArray());
    }

    [Fact]
    public async Task Backup_NotifiesEveryFileThatFailed()
    {
        var (fa, _) = await CreateArchiveAsync();
        var notifications = new RecordingNotifications();
        var backups = new FileArchiveBackupService(_service.Services.GetRequiredService<IOptions<ApplicationConfiguration>>(),
            _service.Services.GetRequiredService<IFileArchiveListService>(), new ZipArchiveCompressorFactory(), notifications);
        // The progress reports race the completion, so one backup may pass by luck; twenty may not.
        var missing = Enumerable.Range(0, 20).Select(_ => Enumerable.Range(0, 5).ToDictionary(_ => Guid.NewGuid(), _ => new FileData(new FileDto { Type = ObjectType.File }))).ToList();
        var backupIds = missing.Select((files, i) => backups.StartBackup(fa, files, $"missing{i}")).ToList();

        for (var i = 0; i < 100 && notifications.Messages.Count < backupIds.Count; i++)
            await Task.Delay(100);
        for (var i = 0; i < backupIds.Count; i++)
        {
            var (result, failedFiles) = notifications.Messages[backupIds[i]];
            Assert.Equal(BackupResult.Completed, result);
            Assert.Equal(missing[i].Keys.Order(), failedFiles.Order());
        }
    }

    [Fact]
    public void Backup_FileThatCannotBeOpenedLeavesNoEntry()
    {
        var source = Directory.CreateTempSubdirectory("welletec-backup").FullName;
        File.WriteAllText(Path.Combine(source, "info.json"), "{}");
        var missing = Path.Combine(source, "files", Guid.NewGuid().ToString());
        var files = new Dictionary<Guid, FileSet> { [Guid.NewGuid()] = new() { Content = new FileInfo(Path.Combine(missing, "content.bin")), Metadata = new FileInfo(Path.Combine(missing, "metadata.json")) } };

        new ZipArchiveCompressor().Compress(source, Path.Combine(source, "b"), files, new BackupManifest(), new Progress<BackupProgressUpdate>());

        using (var zip = System.IO.Compression.ZipFile.OpenRead(Path.Combine(source, "b.zip")))
            Assert.Equal(["manifest.json", "info.json"], zip.Entries.Select(e => e.FullName));
        Directory.Delete(source, true);
    }

    [Fact]
    public async Task ArchiveTest_ChecksFilesAndDeletesJunk()
    {
        var (fa, name) = await CreateArchiveAsync();
        var file = await UploadAsync(fa, "files", new { filename = "a", directory = "d", extension = ".txt" });
        var junk = Path.Combine(_service.VarPath, name, "files", "junkdir", "junk.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(junk)!);
        File.WriteAllText(junk, "x");

        var full = JsonDocument.Parse(await (await _client.PostAsJsonAsync($"test/{fa}", new { checkMode = "Default" })).Content.ReadAsStringAsync()).RootElement;
        var entry = full.GetProperty("files").EnumerateArray().Single(f => f.GetProperty("contentId").ValueKind != JsonValueKind.Null);
        Assert.Equal(file, entry.GetProperty("contentId").GetGuid());
        Assert.Equal(ContentCrc32, entry.GetProperty("checksum").GetInt64());
        Assert.Equal(2, full.GetProperty("files").GetArrayLength());

        var light = JsonDocument.Parse(await (await _client.PostAsJsonAsync($"test/{fa}", new { checkMode = "LightCheck" })).Content.ReadAsStringAsync()).RootElement;
        Assert.All(light.GetProperty("files").EnumerateArray(), f => Assert.Equal(JsonValueKind.Null, f.GetProperty("checksum").ValueKind));

        var deleted = await _client.PostAsJsonAsync($"test/{fa}/delete", new { files = new[] { new { type = "File", relativePath = "junkdir/junk.txt" }, new { type = "File", relativePath = "../../data.json" } } });
        var results = JsonDocument.Parse(await deleted.Content.ReadAsStringAsync()).RootElement.GetProperty("files");
        Assert.Equal(0, results[0].GetProperty("errorCode").GetInt32());
        Assert.Equal(2, results[1].GetProperty("errorCode").GetInt32());
        Assert.False(Directory.Exists(Path.GetDirectoryName(junk)));
        Assert.True(File.Exists(Path.Combine(_service.VarPath, "data.json")));
        Assert.Equal($"Архив {Guid.Empty} не найден", await ErrorTitle(await _client.PostAsJsonAsync($"test/{Guid.Empty}", new { checkMode = "Default" })));
    }

    [Fact]
    public async Task HealthCheck_ListsArchives()
    {
        var (fa, name) = await CreateArchiveAsync();
        var health = JsonDocument.Parse(await _client.GetStringAsync("healthcheck")).RootElement;
        Assert.True(health.GetProperty("isHealth").GetBoolean());
        Assert.Contains(health.GetProperty("fileArchives").EnumerateArray(), a => a.GetProperty("id").GetString() == fa.ToString() && a.GetProperty("name").GetString() == name);
    }
}
