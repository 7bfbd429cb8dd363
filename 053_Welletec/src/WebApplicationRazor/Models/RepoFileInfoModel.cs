/*
 * A serializable value type that groups a file's Path, Name, JsonFile and MD5 strings with an
 * IsAddOtherWays flag, and has no logic of its own.
 */
using Welletec.GARVANEX.RepoUtility.Models;
using System.Text.Json;

namespace WebApplicationRazor.Models;

[Serializable]
public struct RepoFileInfoModel
{
    public string Path { get; set; }
    public string Name { get; set; }
    public string JsonFile { get; set; }
    public string MD5 { get; set; }
    public bool IsAddOtherWays { get; set; }
}
