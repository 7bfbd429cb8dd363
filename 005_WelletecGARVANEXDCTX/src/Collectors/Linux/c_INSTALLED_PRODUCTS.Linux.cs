/*
 * Collects the list of software packages installed on a Linux host and wraps it in an
 * INSTALLED_PRODUCTS message stamped with the agent id and host name. Get picks or creates a
 * cancellation token and starts the memory timer. It then calls getInstalledProducts, which runs
 * the package query chosen by determineGetProdutCommand through bash. Each output row becomes an
 * INSTALLED_PRODUCT through CreateProduct and ParseMultiplatformVersionToVersion. Bad rows are
 * logged and skipped, a failure of the whole query keeps the rows gathered so far, and a cancelled
 * run yields an empty collection.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;
using Welletec.GARVANEX.DCTX.OSDetection;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;

using System.Diagnostics;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux
{
    /// <summary>
    /// Класс инициирующий процесс получения списка установленного на сервере \ АРМ ПО
    /// </summary>
    internal static class c_INSTALLED_PRODUCTS
    {
        #region common

        /// <summary>
        /// Таймер для вывода логов памяти
        /// </summary>
        static SimpleTimer MemoryLogTimer = new("MemoryTimer");
        /// <summary>
        /// Static and replaced on every Get call, like logger below, so the instances from the most
        /// recent call are the ones in use.
        /// </summary>
        private static ProcessMemory processMemory;

        /// <summary>
        /// Set by Get and read by getInstalledProducts. It stays null until Get has run once, which
        /// is why it is used with null checks.
        /// </summary>
        private static ILogger? logger = null;
        private static bool lowPriority = false;

        /// <summary>
        /// Read through on each access, so the AgentId stamped on the result is the value current
        /// when Get finishes.
        /// </summary>
        private static AgentSettingsStorage agentSettings { get { return AgentSettingsService.AgentSettings; } }

        /// <summary>
        /// Собрать информацию об установленных на АРМ/Сервере программах
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static async Task<INSTALLED_PRODUCTS> Get(ILoggerFactory _loggerFactory, CancellationToken? token = null)
        {
            logger = _loggerFactory.CreateLogger(typeof(c_INSTALLED_PRODUCTS).FullName);
            INSTALLED_PRODUCTS installedProducts = new();

            processMemory = new ProcessMemory("Welletec.GARVANEX.Agent", _loggerFactory);
            // The timer runs every 5000 ms while packages are collected and is stopped just before
            // the result is stamped and returned.
            MemoryLogTimer.SetTimer(5000, OnMemoryLogTimer, true);
            await processMemory.GetProcessMemory();

            CancellationToken cancellationToken;
            CancellationTokenSource? tokenSource = null;

            // Without a caller token, the run is bounded by its own source that cancels after 10
            // minutes. Only that owned source is cancelled and disposed in finally; a token passed
            // in by the caller is left alone.
            if (token == null)
            {
                tokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(10));
                cancellationToken = tokenSource.Token;
            }
            else
            {
                cancellationToken = token.Value;
            }

            try
            {
                logger?.LogInformation("Запущен сбор информации об установленных пакетах.");

                // getInstalledProducts catches its own errors, including the
                // OperationCanceledException raised when the token fires, so it returns the rows
                // parsed so far instead of throwing.
                installedProducts.Items.Add(getInstalledProducts(cancellationToken));

                // A cancelled run discards that partial list. The result is replaced by a new
                // empty message, which still gets AgentId and HostName below.
                if (cancellationToken.IsCancellationRequested)
                {
                    //если был отменен запрос - возвращаем пустую коллекцию
                    installedProducts = new();
                }
            }
            catch (Exception ex)
            {
                CommonData.LogError(logger, "Ошибка сбора информации об установленном ПО: " + ex.Message);
                // Rethrown after logging so the caller sees the failure; the finally block still
                // releases an owned token source first.
                throw;
            }
            finally
            {
                if (token == null)
                {
                    tokenSource?.Cancel();
                    tokenSource?.Dispose();
                }
            }

            MemoryLogTimer?.Stop();
            installedProducts.AgentId = agentSettings.AgentId;
            installedProducts.HostName = CommonData.Hostname;
            return installedProducts;
        }

        private static async void OnMemoryLogTimer()
        {
        }

        #endregion

        /// <summary>
        /// Список установленных пакетов
        /// </summary>

        static List<INSTALLED_PRODUCT> getInstalledProducts(CancellationToken ct)
        {
            List<INSTALLED_PRODUCT> products = new List<INSTALLED_PRODUCT>();
            try
            {
                // bash runs the query given after -c, and the parser splits each output line on
                // single spaces, so each row arrives as [name, version, architecture].
                string process = "bash";
                string command = determineGetProdutCommand();
                string separator = " ";

                TableParser parser = new TableParser();

                // Cancellation is checked once per row. The exception it throws is caught by the
                // outer handler below, which ends the loop but keeps the rows already added.
                foreach (List<string> tokens in ((TableParser)parser.WithProcessToParse(process, command, separator)).Parse())
                {
                    ct.ThrowIfCancellationRequested();

                    try
                    {
                        // A malformed row, for example one with fewer than three tokens, throws
                        // inside CreateProduct and is logged here, so the remaining rows are still
                        // processed.
                        products.Add(CreateProduct(tokens));
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogError(logger, $"getInstalledProducts error: ошибка парсинга строки {tokens}: {ex.Message}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the command or parser fails or when cancellation is requested; the
                // count shows how many rows were added before the stop.
                CommonData.LogError(logger, $"getInstalledProducts error: {ex.Message} Найдено пакетов: {products.Count()} \r\n {ex.StackTrace}");
            }

            return products;
        }

        //создает INSTALLED_PRODUCT по данным: [name,version, architecture]
        static INSTALLED_PRODUCT CreateProduct(List<string> t)
        {
            // Case-insensitive substring test on the package name for either vendor marker;
            // IsWelletecProduct below is filled by the same test.
            bool isWelletecProduct = t[0].Contains("АСКОН", StringComparison.InvariantCultureIgnoreCase)
                               || t[0].Contains("WELLETEC", StringComparison.InvariantCultureIgnoreCase);

            // ProductCode is a GUID derived by StringToGuid.md5_Guid from the name joined with the
            // raw version text. Upgrade and package codes are default Guid values, and InstallDate
            // and ObtainedAt come from default DateTime, since the query returns no dates. IsX64
            // is true unless the architecture contains "i386", so "noarch", "all" or "amd64" all
            // count as 64-bit.
            var product = new INSTALLED_PRODUCT()
            {
                ProductCode = StringToGuid.md5_Guid(t[0] + t[1]).ToString(),
                UpgradeCode = new Guid().ToString(),
                PackageCode = new Guid().ToString(),
                ProductName = t[0],
                ProductVersion = ParseMultiplatformVersionToVersion(t[1]),
                IsX64 = t[2].IndexOf("i386", StringComparison.OrdinalIgnoreCase) < 0,
                InstallDate = default(DateTime).ToUniversalTime().ToTimestamp(),
                Language = 0,
                InstallLocation = "",
                InstallSource = "",
                LocalPackage = "",
                IsWelletecProduct = t[0].Contains("АСКОН", StringComparison.InvariantCultureIgnoreCase)
                               || t[0].Contains("WELLETEC", StringComparison.InvariantCultureIgnoreCase),
                IsWelletecComplexProduct = false,
                ManagedBy = "",
                Patches = new INSTALLED_PATCHES(),
                Features = new INSTALLED_FEATURES(),
                ObtainedAt = default(DateTime).ToUniversalTime().ToTimestamp()
            };
            return product;
        }


        //"2.8.1+seteam-4.1~deb9u1" => "2.8.1.0"
        static string ParseMultiplatformVersionToVersion(string version)
        {
            // Every part starts at 0, and int.TryParse also writes 0 on failure, so missing or
            // non-numeric parts come out as 0.
            int major = 0, minor = 0, build = 0, revision = 0;

            // An epoch prefix is dropped only when the colon sits at index 1, so "1:2.3-4" becomes
            // "2.3-4". In "10:1.0" the colon is at index 2, so the text is kept whole; its first
            // part "10:1" fails to parse and the major part is 0.
            int format = version.IndexOf(':');
            string versionPart = format == 1 ? version[(format + 1)..] : version;

            // Takes the earliest '+', '-' or '~' found after index 0 as the start of the
            // qualifier. A marker that is missing or sits at index 0 is filtered out, and with
            // none left the index is 0, which means the whole string is used. For
            // "2.8.1+seteam-4.1~deb9u1" the candidates are 5, 12 and 16, so the cut is at 5.
            int qualifierLikeBeginningIndex = new[] {
                                                       Math.Max(0, versionPart.IndexOf('+')),
                                                       Math.Max(0, versionPart.IndexOf('-')),
                                                       Math.Max(0, versionPart.IndexOf('~')),
                                                    }.Where(c => c > 0).Count() > 0 ?
                                                                            new[] { Math.Max(0, versionPart.IndexOf('+')),
                                                                            Math.Max(0, versionPart.IndexOf('-')),
                                                                            Math.Max(0, versionPart.IndexOf('~')),
                                                                            }.Where(c => c > 0).Min()
                                                                            : 0;

            string[] atoms = versionPart[..(qualifierLikeBeginningIndex > 0 ? qualifierLikeBeginningIndex : versionPart.Length)]
                             .Split('.');


            if (atoms.Length > 0)
                int.TryParse(atoms[0], out major);

            if (atoms.Length > 1)
                int.TryParse(atoms[1], out minor);

            if (atoms.Length > 2)
                int.TryParse(atoms[2], out build);

            if (atoms.Length > 3)
                int.TryParse(atoms[3], out revision);

            return $"{major}.{minor}.{build}.{revision}";
        }
        /// <summary>
        /// Both commands print three space-separated columns (name, version, architecture), which
        /// is the order CreateProduct indexes.
        /// </summary>
        static string determineGetProdutCommand()
        {
            OSKind os = OSDetector.Detect();
            OSDetector.OSDetect();//log

            // The redhat and redOS kinds query rpm with a format string. Every other kind falls
            // through to dpkg, which keeps only lines whose status begins "ii" (installed) and
            // prints columns 2 to 4.
            return os switch
            {
                OSKind.redhat or OSKind.redOS => "-c \"rpm -qa --qf '%{NAME} %{VERSION} %{ARCH}\r\n' | awk '{print $1,$2,$3}'\"",
                _ => "-c \"dpkg -l | grep -P '^(ii)' | awk '{print $2,$3,$4}'\"",
            };
        }
    }
}
