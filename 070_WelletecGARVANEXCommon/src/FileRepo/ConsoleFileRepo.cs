/*
 * Builds repository file addresses and downloads the file that such an address points to into a
 * local folder. GetAddress and GetDownloadAddress put an escaped repoName and relativeFilePath
 * into a query string. GetRelativePathFromAddress reads those values back and unescapes them.
 * GetFileTo uses that parse to choose the local file name and the expected size, then runs the
 * HTTP GET and writes the response to disk. Failures come back as tuple values instead of
 * exceptions.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using Welletec.GARVANEX.Common;
using System.Net.Http;
using System.IO;
using Welletec.GARVANEX.Common.FileRepo;
using System.Net;

namespace Welletec.GARVANEX.Common.FileRepo
{
    public static class ConsoleFileRepo
    {
        public static readonly string ControllerName = "api/files";

        // Запрос с консоли карточки на получение файла из хранилища
        // url - ссылка для получения файла
        // targetFolder - папка куда сохраняется файл
        public static async Task<(bool, string, string, long, long, string)> GetFileTo(string url, string targetFolder)
        {
            // The result tuple is (success, target path, saved path or empty, expected size,
            // actual length, error text).
            bool success = false;
            string errMsg = "";
            long fLen = 0;

            // -1 means the expected size is unknown, which is also what is returned if the parse
            // below throws.
            long waitFileSize = -1;

            if(string.IsNullOrEmpty(targetFolder))
            {
                return (false, targetFolder + "????", "", waitFileSize, 0, "Не найден путь " + targetFolder);
            }

            string targetPath = targetFolder;

            try
            {
                var (repoName, relativeFilePath, fileSize) = ConsoleFileRepo.GetRelativePathFromAddress(url);
                waitFileSize = fileSize;
                // Only the file-name part of relativeFilePath is used, so repository subfolders
                // are not rebuilt locally.
                targetPath = CommonFunc.GetDestinationPath(targetFolder, Path.GetFileName(relativeFilePath), true);
                CommonData.LogInfo($"GetFileTo.relativeFilePath: {relativeFilePath} targetFolder: {targetFolder} targetPath: {targetPath}");
            }
            catch (Exception err)
            {
                return (false, targetFolder, "", waitFileSize, 0, "GetFileTo.Target path error: " + err.Message);
            }


            try
            {
                var Http = new HttpClient();
                // GetAsync with its default option buffers the whole body, so this 120-second
                // limit covers the entire download and not just the headers.
                Http.Timeout = TimeSpan.FromSeconds(120);

                using (Http)
                using (var response = await Http.GetAsync(url))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // FileMode.CreateNew throws if the target file already exists; the outer
                        // catch turns that into a "GetFileTo.Error" result.
                        using (var content = await response.Content.ReadAsStreamAsync())
                        using (var fileStream = new FileStream(targetPath, FileMode.CreateNew))
                        {
                            try
                            {
                                if (fileStream.CanWrite)
                                {
                                    await content.CopyToAsync(fileStream);
                                }
                            }
                            catch (Exception err)
                            {
                                // The copy error is only recorded here, so both streams are
                                // disposed before the check below.
                                errMsg = err.Message;
                            }
                        }

                        // The file exists as soon as the stream was opened, so success also requires
                        // that the copy finished without error. A copy error stays in errMsg, and the
                        // actual size can be below the expected one.
                        if(File.Exists(targetPath) && string.IsNullOrEmpty(errMsg))
                        {
                            success = true;
                            fLen = new FileInfo(targetPath).Length;
                        }
                        else
                            errMsg = $"Не удается сохранить поток в {targetPath}: " + errMsg;
                    }
                    else
                    {
                        string errorContent = "";
                        try
                        {
                            errorContent = await response.Content.ReadAsStringAsync();
                            // The error body is cut to 500 characters to keep the message short.
                            if (errorContent.Length > 500)
                            {
                                errorContent = errorContent.Substring(0, 500);
                            }
                        }
                        catch
                        { }
                        errMsg = $"Обращение по адресу {url} вернуло {response.StatusCode} {errorContent ?? ""}";
                    }
                }

                // The third element is filled only on success, so callers can test it for
                // emptiness.
                return (success, targetPath,  success ? targetPath : "", waitFileSize, fLen, errMsg);
            }
            catch (Exception err)
            {
                return (false, targetPath, "", waitFileSize, 0, "GetFileTo.Error: " + err.Message);
            }
        }

        public static (string, string, long) GetRelativePathFromAddress(string url)
        {
            // fileSize stays -1 when the parameter is absent, but long.TryParse sets it to 0 when
            // the text is present and not a number.
            long fileSize = -1;
            // Lists the three query names to read from url.
            var prms = new SomeParameters
            {
                { "repoName", "relativeFilePath", "fileSize" }
            };
            if (url.GetUrlParams(prms))
            {
                var fsize = prms["fileSize"]?.Value ?? "";
                if(!fsize.Empty())
                {
                    long.TryParse(fsize, out fileSize);
                }
            }
            return (UnescapeValue(prms["repoName"]?.Value ?? ""), UnescapeValue(prms["relativeFilePath"]?.Value ?? ""), fileSize);
        }

        // Only the characters that break the query ('%', '&', '#', '+') are escaped; the rest
        // stays as it was, so stored addresses keep their form.
        private static string EscapeValue(string value) =>
            (value ?? "").Replace("%", "%25").Replace("&", "%26").Replace("#", "%23").Replace("+", "%2B");

        /// <summary>
        /// "%25" is replaced last so that escaped percent signs cannot form new sequences:
        /// EscapeValue("a%26") gives "a%2526", which holds no "%26", and the final step restores
        /// "a%26".
        /// </summary>
        private static string UnescapeValue(string value) =>
            value.Replace("%26", "&").Replace("%23", "#").Replace("%2B", "+").Replace("%25", "%");

        public static string GetAddress(string repoAddress, string repoName, string relativeFilePath, long fileSize)
        {
            // repoAddress is prepended unchanged, so "file?" follows it directly.
            var address = $"{repoAddress}file?" +
                $"repoName={EscapeValue(repoName)}" +
                $"&relativeFilePath={EscapeValue(relativeFilePath)}";
            // A size of 0 or less is left out, and GetRelativePathFromAddress then reports -1 for
            // it.
            if(fileSize > 0)
            {
                address += $"&fileSize={fileSize}";
            }
            return address;
        }

        /// <summary>
        /// Same escaping as GetAddress, with the "download" route and no size parameter.
        /// </summary>
        public static string GetDownloadAddress(string repoAddress, string repoName, string relativeFilePath)
        {
            var address = $"{repoAddress}download?" +
                $"repoName={EscapeValue(repoName)}" +
                $"&relativeFilePath={EscapeValue(relativeFilePath)}";
            return address;
        }
    }


    /// <summary>
    /// Carries the same three values as the address query, with FileSize allowed to be null.
    /// </summary>
    public class FileRequest
    {
        public string RepoName { get; set; }
        public string RelativeFilePath { get; set; }
        public long? FileSize { get; set; }
    }
}
