using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Testing;
using Welletec.GARVANEX.RepoUtility;

namespace Welletec.GARVANEX.RepoUtility.Tests;

/// <summary>
/// The repository utility as Program.Main joins it, in the in-process host. Users and repositories
/// are kept where the program keeps them (ProgramData/WELLETEC/GARVANEX/WinRepoService/Settings); each
/// test makes its own repository folder.
/// </summary>
public sealed class RepoUtilityTests : IClassFixture<WebApplicationFactory<Program>>, IDisposable
{
    private readonly WebApplicationFactory<Program> _factory;
    private readonly string _repoDir = Directory.CreateTempSubdirectory("welletec_ru_").FullName;

    public RepoUtilityTests(WebApplicationFactory<Program> factory) => _factory = factory;

    private async Task<HttpClient> LoggedIn()
    {
        var client = _factory.CreateClient();
        var login = await client.PostAsync("/apiLogin", new FormUrlEncodedContent(new Dictionary<string, string> { ["login"] = "tester", ["password"] = "x" }));
        Assert.Equal(HttpStatusCode.OK, login.StatusCode);
        return client;
    }

    private static async Task<string> Token(HttpClient client, string url)
    {
        var html = await client.GetStringAsync(url);
        return Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
    }

    /// <summary>Adds the test's repository on the Settings page and returns its id.</summary>
    private async Task<int> AddRepository(HttpClient client)
    {
        string name = Path.GetFileName(_repoDir);
        var page = await client.PostAsync("/Settings/Settings?handler=Create", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__RequestVerificationToken"] = await Token(client, "/Settings/Settings?handler=Create"),
            ["Name"] = name, ["Path"] = _repoDir, ["Login"] = "", ["pass"] = ""
        }));
        Assert.Contains(_repoDir, await page.Content.ReadAsStringAsync());
        var repos = await client.GetFromJsonAsync<JsonElement>("/apiGetRepositories");
        return repos.EnumerateArray().Single(r => r.GetProperty("name").GetString() == name).GetProperty("id").GetInt32();
    }

    /// <summary>Deletes the repository with the list page's form (a post with its token).</summary>
    private static async Task DeleteRepository(HttpClient client, int repoId) =>
        await client.PostAsync($"/Settings/Settings?handler=Delete&id={repoId}", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__RequestVerificationToken"] = await Token(client, "/Settings/Settings?view=repo")
        }));

    private static async Task<JsonElement> Upload(HttpClient client, int repoId, string fileName, byte[]? data, bool isPackage = false, string packageName = "")
    {
        using var form = new MultipartFormDataContent
        {
            { new StringContent(fileName), "fileName" }, { new StringContent("1"), "chunkCount" }, { new StringContent("0"), "chunk" },
            { new StringContent((data?.Length ?? 0).ToString()), "fileSize" }, { new StringContent(repoId.ToString()), "repoId" },
            { new StringContent(""), "webPath" }, { new StringContent(isPackage.ToString()), "isPackage" }, { new StringContent(packageName), "packageName" }
        };
        if (data != null) form.Add(new ByteArrayContent(data), "file", fileName);
        var response = await client.PostAsync("/apiFileLoad", form);
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    private static async Task<string> Done(HttpClient client, string id)
    {
        var wait = await client.GetFromJsonAsync<JsonElement>($"/apiWhiteCommand?id={id}");
        var state = await client.GetFromJsonAsync<string>($"/apiGetCommandState?id={id}") ?? "";
        return state == "Error" ? state + ": " + wait.GetProperty("errorMsg").GetString() : state;
    }

    [Fact]
    public async Task LoginPagesAndApiLoginLogout()
    {
        var client = _factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/apiGetLastCommandID")).StatusCode);
        var login = await client.PostAsync("/Login?handler=Login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__RequestVerificationToken"] = await Token(client, "/Login"), ["login"] = "tester", ["password"] = "x"
        }));
        Assert.Equal(HttpStatusCode.Redirect, login.StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/apiGetLastCommandID")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/apiLogout")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("/apiGetLastCommandID")).StatusCode);
    }

    [Fact]
    public async Task UploadedFilesAreListedArchivedAndRemoved()
    {
        var client = await LoggedIn();
        int repoId = await AddRepository(client);
        Assert.True((await Upload(client, repoId, "initUpload.fl", new byte[] { 1 })).GetProperty("isCompleted").GetBoolean());
        await Upload(client, repoId, "a.txt", "hello"u8.ToArray());
        await Upload(client, repoId, "b.txt", "world"u8.ToArray());
        var finish = await Upload(client, repoId, "finishUpload.fl", new byte[] { 1 });
        Assert.Equal("Complite", await Done(client, finish.GetProperty("commandId").GetString()!));

        var files = await client.GetFromJsonAsync<JsonElement>($"/apiGetAllFilesInRepository?repoId={repoId}");
        Assert.Equal(new[] { "a.txt", "b.txt" }, files.EnumerateArray().Select(f => f.GetProperty("name").GetString()).Order());
        string a = Path.Combine(_repoDir, "Other", "a.txt"), b = Path.Combine(_repoDir, "Other", "b.txt");
        var other = await client.GetFromJsonAsync<JsonElement>($"/apiGetFilesInRepository?repoId={repoId}&tag=other");
        Assert.Equal(2, other.GetArrayLength());
        Assert.Equal("hello", await client.GetStringAsync($"/apiGetSingleFile?repoId={repoId}&path={a}&isPackage=false"));

        var autoUpdate = await client.GetFromJsonAsync<JsonElement>($"/apiSetAutoUpdate?repoId={repoId}&path={a}&value=true");
        Assert.Equal("Complite", await Done(client, autoUpdate.GetProperty("commandId").GetString()!));
        Assert.Contains("\"AutoInstallDate\": \"", File.ReadAllText(Path.Combine(_repoDir, "Other", "a.json")));

        var archive = await client.GetFromJsonAsync<JsonElement>($"/apiMoveToFromArchiv?repoId={repoId}&path={a}&inArchiv=true");
        Assert.Equal("Complite", await Done(client, archive.GetProperty("commandId").GetString()!));
        Assert.True(File.Exists(Path.Combine(_repoDir, "Other", ".archive")));

        var remove = await client.GetFromJsonAsync<JsonElement>($"/apiFileRemove?repoId={repoId}&path={b}&isDir=false");
        Assert.Equal("Complite", await Done(client, remove.GetProperty("commandId").GetString()!));
        Assert.False(File.Exists(b));
        Assert.True(File.Exists(a));

        // An upload without a file gets the upload manager's own error.
        var empty = await Upload(client, repoId, "c.txt", null);
        Assert.True(empty.GetProperty("isError").GetBoolean());
        Assert.StartsWith("Ошибка при загрузке файла", empty.GetProperty("errorMsg").GetString());

        // A plain link (GET) deletes nothing; the page's form does.
        await client.GetAsync($"/Settings/Settings?handler=Delete&id={repoId}");
        Assert.Contains(_repoDir, await client.GetStringAsync("/Settings/Settings?view=repo"));
        await DeleteRepository(client, repoId);
        Assert.DoesNotContain(_repoDir, await client.GetStringAsync("/Settings/Settings?view=repo"));
    }

    [Fact]
    public async Task FileWithoutExtensionIsAdded()
    {
        var client = await LoggedIn();
        int repoId = await AddRepository(client);
        await Upload(client, repoId, "initUpload.fl", new byte[] { 1 });
        await Upload(client, repoId, "README", "read me"u8.ToArray());
        var finish = await Upload(client, repoId, "finishUpload.fl", new byte[] { 1 });
        Assert.Equal("Complite", await Done(client, finish.GetProperty("commandId").GetString()!));
        var files = await client.GetFromJsonAsync<JsonElement>($"/apiGetAllFilesInRepository?repoId={repoId}");
        Assert.Equal("README", Assert.Single(files.EnumerateArray()).GetProperty("name").GetString());
        await DeleteRepository(client, repoId);
    }

    [Fact]
    public async Task PackageIsRenamedAndRepositoryCommandsRun()
    {
        var client = await LoggedIn();
        int repoId = await AddRepository(client);
        await Upload(client, repoId, "initUpload.fl", new byte[] { 1 }, true, "p1");
        await Upload(client, repoId, "setup.txt", "pkg"u8.ToArray(), true, "p1");
        var finish = await Upload(client, repoId, "finishUpload.fl", new byte[] { 1 }, true, "p1");
        Assert.Equal("Complite", await Done(client, finish.GetProperty("commandId").GetString()!));
        string file = Path.Combine(_repoDir, "Other", "p1", "setup.txt");
        Assert.True(File.Exists(file));

        var rename = await client.GetFromJsonAsync<JsonElement>($"/apiRenamePackage?repoId={repoId}&path={file}&newName=p2");
        Assert.Equal("Complite", await Done(client, rename.GetProperty("commandId").GetString()!));
        var outside = await client.GetFromJsonAsync<JsonElement>($"/apiRenamePackage?repoId={repoId}&path={Path.Combine(_repoDir, "x.txt")}&newName=p2");
        Assert.StartsWith("Error", await Done(client, outside.GetProperty("commandId").GetString()!));

        string read = await client.GetFromJsonAsync<string>($"/apiUpdateRepoInfo?id={repoId}") ?? "";
        Assert.Equal("Complite", await Done(client, read));
        var all = await client.GetFromJsonAsync<JsonElement>($"/apiUpdateAllJSON?repoId={repoId}");
        Assert.Equal("Complite", await Done(client, all.GetProperty("commandId").GetString()!));

        var last = await client.GetFromJsonAsync<JsonElement>("/apiGetLastCommandID");
        Assert.False(last.GetProperty("isError").GetBoolean());
        Assert.Equal(JsonValueKind.Array, (await client.GetFromJsonAsync<JsonElement>("/apiGetCommandsHistory")).ValueKind);
        Assert.Equal(JsonValueKind.Array, (await client.GetFromJsonAsync<JsonElement>("/apiGetNextCommand?commandID=0")).ValueKind);
        Assert.Equal("Ok", await client.GetFromJsonAsync<string>("/apiExists"));
        Assert.NotEqual("KeyError", await client.GetFromJsonAsync<string>("/apiExists?consolePath=http://127.0.0.1:7182"));

        // The repository is renamed on the Settings page.
        var edit = await client.PostAsync("/Settings/Settings?handler=Edit", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__RequestVerificationToken"] = await Token(client, $"/Settings/Settings?handler=Edit&id={repoId}"),
            ["Id"] = repoId.ToString(), ["Name"] = "renamed-" + repoId, ["Path"] = _repoDir, ["Login"] = "", ["pass"] = ""
        }));
        Assert.Contains("renamed-" + repoId, await edit.Content.ReadAsStringAsync());
        await DeleteRepository(client, repoId);
    }

    [Fact]
    public async Task SettingsPageShowsUsersRepositoriesAndService()
    {
        var client = await LoggedIn();
        Assert.Contains("tester", await client.GetStringAsync("/Settings/Settings?view=user"));
        Assert.Contains("Добавить репозиторий", await client.GetStringAsync("/Settings/Settings?view=repo"));
        Assert.Contains("name=\"HttpPort\"", await client.GetStringAsync("/Settings/Settings?view=setting"));
    }

    public void Dispose()
    {
        try { Directory.Delete(_repoDir, true); } catch { }
    }
}
