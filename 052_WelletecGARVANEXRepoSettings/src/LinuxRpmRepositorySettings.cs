/*
 * Holds the settings of an RPM-style repository, kept as a JSON parameter string the same way as
 * the Debian variant. Parse deserializes into a temporary instance and Copy moves its fields over,
 * while GetParameters serializes them back. GetEnabled uses the same cached reachability check
 * under enbSemaphore, and write access follows the Manageable flag alone. No repository metadata
 * is read here.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using System;
using System.Text.Json.Serialization;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging.Abstractions;

namespace Welletec.GARVANEX.RepoSettings
{
    public class LinuxRpmRepositorySettings : LinuxRepositorySettings
    {
        /// <summary>
        /// Used by the JSON deserializer inside Parse; this constructor sets no logger and no HTTP
        /// client.
        /// </summary>
        [JsonConstructor]
        public LinuxRpmRepositorySettings() : base(null, 0, string.Empty, true, true)
        {
            Unixdata = true;
        }

        /// <summary>
        /// With welletec true, the upload and script paths are preset, and {OSName} and {OSVersion}
        /// remain placeholders.
        /// </summary>
        public LinuxRpmRepositorySettings(ILoggerFactory loggerFactory, HttpClient _httpClient, bool welletec = false) : base(null, 0, string.Empty, true, true)
        {
            _logger = loggerFactory?.CreateLogger<LinuxRpmRepositorySettings>();
            httpClient = _httpClient;
            Unixdata = true;
            Welletec = welletec;
            if (Welletec)
            {
                ManageAccessData.UploadPath = "/repo/www/rpm/{OSName}/{OSVersion}";
                ManageAccessData.ScriptPath = "/repo/scripts/rpm-update.sh";
            }
            _ = Saved;
        }

        /// <summary>
        /// Fixed per class and kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public override REPO_TYPE Repotype { get; } = REPO_TYPE.LINUX_RPM_REPOSITORY;
        public string RepoName { get; set; } = string.Empty;
        public string URL { get; set; } = string.Empty;
        public string KeyURL { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to true, so a parameter string that omits it keeps key checking on.
        /// </summary>
        public bool KeyCheck { get; set; } = true;

        public bool Manageable { get; set; }

        /// <summary>
        /// Same caching as the Debian variant. On the cached return, the finally block keeps
        /// Enabled and CheckupTime.
        /// </summary>
        public override async Task<bool?> GetEnabled(string requestSource, bool force = false, 
            CancellationToken ct = default)
        {
            await enbSemaphore.WaitAsync();
            bool? enb = Enabled;
            bool cached = false;
            DisabledMessage = "";
            DisabledCode = 0;
            try
            {
                if ((Enabled ?? false) && !force)
                {
                    if (DateTime.Now.Subtract(CheckupTime).TotalMinutes < CheckupEnabledMinInterval)
                    {
                        cached = true;
                        return true;
                    }
                }
                if (!string.IsNullOrWhiteSpace(URL))
                {
                    (bool enabled, int disCode, string disMessage) = await
                        CommonFunc.UrlIsValid(httpClient, URL, "LinuxRpmRepositorySettings.GetEnabled << " + requestSource);
                    enb = enabled;
                    DisabledCode = disCode;
                    DisabledMessage = disMessage;
                }
            }
            finally
            {
                Enabled = enb;
                if (!cached) CheckupTime = DateTime.Now;
                enbSemaphore.Release();
            }
            return Enabled;
        }

        public override string GetParameters()
        {
            return JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
        }
        public override async Task<bool> GetWriteEnabled()
        {
            WriteEnabled = Manageable;
            return WriteEnabled;
        }
        /// <summary>
        /// Returns false for an empty string or a deserialization error, logging the error when a
        /// logger is given. A JSON literal null becomes a default instance.
        /// </summary>
        public override bool Parse(ILogger? logger, string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                try
                {
                    LinuxRpmRepositorySettings? c = JsonSerializer.Deserialize<LinuxRpmRepositorySettings>(parameters, CommonSerializeOptions.Get()) ?? new LinuxRpmRepositorySettings();
                    if (c != null)
                    {
                        // Unlike the Debian version, this Copy also takes Id, Name and Use from
                        // the parsed object. The database constructor then reassigns Id and Name,
                        // but not Use.
                        Copy(c);
                        SetLogger(logger);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        CommonData.LogError(logger, "Ошибка парсинга параметров LinuxRepository: " + parameters + ":\n" + ex.Message);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies all fields including the identity fields. The logger and HttpClient are shared
        /// with source unless a client is given.
        /// </summary>
        public LinuxRpmRepositorySettings(LinuxRpmRepositorySettings source, HttpClient? client = null) : base(source, true)
        {
            if (source != null)
            {
                Copy(source);
                _logger = source._logger;
                httpClient = source.httpClient;
                if (client != null) httpClient = client;
                Unixdata = true;
            }
        }

        /// <summary>
        /// Parse runs first and is followed by assignment of the column Id and Name. The enabled
        /// check starts only when parsing succeeds, and it is not awaited.
        /// </summary>
        public LinuxRpmRepositorySettings(ILoggerFactory loggerFactory, int id, string name, string parameters, bool use) : base(null, id, name, true, use)
        {
            _logger = loggerFactory?.CreateLogger<LinuxRpmRepositorySettings>();
            // Rows read from the database come with no client; GetEnabled asks the URL with this one.
            httpClient = new HttpClient();
            if (Parse(_logger, parameters))
            {
                Parameters = parameters;
                GetEnabled("LinuxRpmRepositorySettings");
            }
            Id = id;
            Name = name;
            Unixdata = true;
        }


        /// <summary>
        /// Copies the identity fields as well as the parameters, stores the URLs without trailing
        /// slashes and deep-copies ManageAccessData.
        /// </summary>
        public void Copy(LinuxRpmRepositorySettings source)
        {
            if (source != null)
            {
                Id = source.Id;
                Name = source.Name;
                Use = source.Use;
                RepoName = source.RepoName;
                URL = source.URL.WithoutEndSlash();
                KeyURL = source.KeyURL.WithoutEndSlash();
                KeyCheck = source.KeyCheck;
                Manageable = source.Manageable;
                ManageAccessData = source.ManageAccessData.Copy();
                // Welletec also becomes true when the trimmed URL contains "welletec". The check is
                // case sensitive, and once set the flag survives every later Copy.
                Welletec = source.Welletec || URL.Contains("welletec");
            }
        }
    }
}
