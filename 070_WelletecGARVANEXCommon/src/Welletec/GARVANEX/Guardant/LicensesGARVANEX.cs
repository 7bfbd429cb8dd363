using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Guardant
{

    /// <summary>
    /// Класс описывающий список всех лицензий доступных в консоли
    /// </summary>
    public class LicensesGARVANEX
    {
        /// <summary>
        /// Отключить лицензирование
        /// </summary>
        public readonly bool TurnedOff;

        private int licensesCount;
        /// <summary>
        /// Количество мест (без учёта выданных до GARVANEX, может быть не определено, 
        /// UI протокол может достать из ЗПВАП ACAD картинки и узнать сколько мест осталось для ACAD)
        /// </summary>
        public int LicensesCount
        {
            get
            {
                // Demo reports a fixed 3 seats while the stored count is zero or less and
                // licensing is on. Because of this, Unlimited is never true in demo mode.
                if (Demo)
                    return 3;

                return licensesCount;
            }
            set { licensesCount = value; }
        }

        /// <summary>
        /// Найденные лицензии от NVCard
        /// </summary>
        public List<LicenseFeature> Features { get; private set; } = new List<LicenseFeature>();
        /// <summary>
        /// Список с номерами приложений
        /// </summary>
        public readonly LicenseFeatureNumbers FeatureNumbers;
        /// <summary>
        /// Сервер с лицензиями
        /// </summary>
        public readonly string GCCServer;

        /// <summary>
        /// Нет лицензий
        /// </summary>
        public bool Demo { get { return licensesCount <= 0 && !TurnedOff; } }

        /// <summary>
        /// Есть доступный лицензионный файл
        /// </summary>
        public bool Enabled { get; private set; }

        /// <summary>
        /// Отослеживание неограниченных вычислительных ресурсов сервера лицензирования (1001, ...)
        /// </summary>
        public bool Unlimited { get { return TurnedOff || LicensesCount > 1000; } }

        /// <summary>
        /// Установить пароль для штатного отключения (передаётся клиенту после того как он выведет QRCode от host-ключа)
        /// </summary>
        /// <param name="tempPassword"></param>
        public void SetPassword(GARVANEX.Common.Licenses.TemporaryPassword tempPassword) { TempPassword = tempPassword; }

        /// <summary>
        /// Пароль для штатного отключения
        /// </summary>
        public GARVANEX.Common.Licenses.TemporaryPassword? TempPassword { get; private set; }

        private readonly ILogger? logger;

        /// <summary>
        /// Для десериализации json
        /// </summary>
        public LicensesGARVANEX()
        {
            // With an empty server, Connect makes no requests and the object stays in demo mode
            // with Enabled false.
            TurnedOff = false;
            FeatureNumbers = new LicenseFeatureNumbers();
            GCCServer = string.Empty;
        }

        /// <summary>
        /// Список лицензий для отправки в консоли
        /// </summary>
        /// <param name="turnOff">Переменная окружения LicensesGARVANEXTurnedOff, если = 1 -> отключить лицензирование GARVANEX</param>
        /// <param name="gccServer">Сервер лицензирования</param>
        /// <param name="featureNumbers">Массив с номерами лицензией</param>
        public LicensesGARVANEX(bool turnOff, string gccServer, LicenseFeatureNumbers featureNumbers, GARVANEX.Common.Licenses.TemporaryPassword tempPassword, ILogger logger)
        {
            this.TurnedOff = turnOff;
            FeatureNumbers = new LicenseFeatureNumbers(featureNumbers);
            GCCServer = gccServer;
            this.TempPassword = tempPassword;
            this.logger = logger;
        }

        /// <summary>
        /// Список лицензий для отправки в консоли
        /// </summary>
        /// <param name="turnOff">Переменная окружения LicensesGARVANEXTurnedOff, если = 1 -> отключить лицензирование GARVANEX</param>
        /// <param name="gccServer">Сервер лицензирования</param>
        /// <param name="featureNumber">Номер лицензии</param>
        /// <param name="tempPassword"></param>
        public LicensesGARVANEX(bool turnOff, string gccServer, int featureNumber, GARVANEX.Common.Licenses.TemporaryPassword tempPassword, ILogger logger)
        {
            this.TurnedOff = turnOff;
            FeatureNumbers = new LicenseFeatureNumbers(featureNumber);
            GCCServer = gccServer;
            this.TempPassword = tempPassword;
            this.logger = logger;
        }

        /// <summary>
        /// Подключиться к лицензсерверу - получить ответ - true/false и количество лицензий
        /// </summary>
        public async Task Connect()
        {
            // Reset before the check so that a failed or skipped GetCount leaves Demo true rather
            // than an old count.
            licensesCount = 0;
            // CheckServer must run first because GetCount reads the Enabled flag it sets.
            await CheckServer();

            if (!TurnedOff && !GCCServer.Empty())
                await GetCount();
        }

        /// <summary>
        /// Проверка сервера на доступность
        /// </summary>
        public async Task<(bool enabled, string msg)> CheckServer(int level = 0)
        {
            var enb = false;
            var msg = "";

            // With no server configured nothing is requested and Enabled becomes false.
            if (!GCCServer.Empty())
                using (var client = new HttpClient() { Timeout = TimeSpan.FromSeconds(20) })
                {
                    var uri = "http://" + GCCServer + ":3189/v1.0/lm/lms";
                    try
                    {
                        var res = await client.GetStringAsync(uri);
                        if (!string.IsNullOrEmpty(res)) //ответ на http на порту 3189 (более менее вероятно что сервер с лицензированием 8ф)
                        {
                            enb = true;
                        }
                        else
                        {
                            msg = "Сервер не отвечает";
                        }
                    }
                    catch (UriFormatException ex)
                    {
                        // A malformed host makes the URI invalid. This case is not retried.
                        msg = "Возможно, неверный формат адреса: " + ex.Message;
                        if (logger is not null)
                            logger.LogError("LicensesGARVANEX.CheckServer " + uri + " error: " + ex.Message);
                    }
                    catch (HttpRequestException ex)
                    {
                        // Only network-level failures are retried here, not bad addresses. Level 0
                        // retries as level 1, which retries as level 2, so there are up to three
                        // attempts with 3 s pauses. Timeouts surface as TaskCanceledException and
                        // go to the general handler without a retry.
                        if (level <= 1)
                        {
                            await Task.Delay(3000);
                            if ((await CheckServer(level + 1)).enabled)
                            {
                                // The nested call has already set Enabled to true, so this level
                                // skips its own assignment.
                                return (true, msg);
                            }
                        }
                        // Reached when the retries also failed. The nested calls' messages are
                        // discarded and this level reports its own error.
                        msg = "Сервер недоступен: " + ex.Message;
                        if (logger is not null)
                            logger.LogError("LicensesGARVANEX.CheckServer " + uri + " error: " + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        msg = "Ошибка соединения: " + ex.Message;
                        if (logger is not null)
                            logger.LogError("LicensesGARVANEX.CheckServer " + uri + " error: " + ex.Message);
                    }
                }

            Enabled = enb;
            return (Enabled, msg);
        }

        /// <summary>
        /// Получить количество лицензий
        /// </summary>
        public async Task<int> GetCount()
        {
            string? response = null;
            licensesCount = 0;
            // Count and Features are cleared up front, so an exception part-way through the loop
            // leaves only the features gathered before it.
            Features = new List<LicenseFeature> { };

            // No request is made unless the last CheckServer succeeded. With no wanted feature
            // numbers the result stays 0.
            if (!TurnedOff && Enabled && FeatureNumbers.Items.Length > 0)
                using (var client = new HttpClient() { Timeout = TimeSpan.FromSeconds(60) })
                {
                    var uri = "http://" + GCCServer + ":3189/v1.0/lm/features";
                    try
                    {
                        response = await client.GetStringAsync(uri);
                        if (!string.IsNullOrEmpty(response))
                        {
                            using var doc = System.Text.Json.JsonDocument.Parse(response);
                            var root = doc.RootElement;
                            // GetProperty throws KeyNotFoundException when "features" is absent,
                            // handled below. A non-array value throws InvalidOperationException,
                            // which lands in the general handler.
                            var features = root.GetProperty("features");
                            foreach (var item in features.EnumerateArray())
                            {
                                // Items without a non-negative integer featureNumber, or whose
                                // number is not in FeatureNumbers, are skipped.
                                if (item.TryGetProperty("featureNumber", out JsonElement fnElem) &&
                                    fnElem.TryGetUInt32(out uint fn) &&
                                    FeatureNumbers.Items.Contains((int)fn))
                                {
                                    var lf = new LicenseFeature
                                    {
                                        flags = new FeatureFlags(),
                                        vendor = new FeatureVendor(),
                                    };

                                    var maxCount = 0;
                                    // Counted only when present as an integer. Otherwise the
                                    // feature keeps 0 seats and adds nothing to the total.
                                    if (item.TryGetProperty("maxConcurrentResource", out JsonElement mlcElem) &&
                                        mlcElem.TryGetInt32(out maxCount))
                                    {
                                        // Seats are summed over every matching feature: two
                                        // features with 5 and 10 give 15. A feature reporting 0
                                        // adds nothing, so if all report 0 the count stays 0 and
                                        // Demo holds.
                                        licensesCount += maxCount;
                                        lf.maxConcurrentResource = maxCount;
                                    }

                                    lf.name = string.Empty;
                                    // Name defaults to empty, so it is never null, even when the
                                    // property is missing or JSON null.
                                    if (item.TryGetProperty("name", out JsonElement nameElem))
                                        lf.name = nameElem.GetString() ?? string.Empty;

                                    var restOfLifeTimeDays = 0;
                                    if (item.TryGetProperty("restOfLifeTimeDays", out JsonElement resElem) &&
                                        resElem.TryGetInt32(out restOfLifeTimeDays))
                                        lf.restOfLifeTimeDays = restOfLifeTimeDays;

                                    long vd = 0;
                                    if (item.TryGetProperty("validFromDate", out JsonElement vfromDateElem) &&
                                        vfromDateElem.TryGetInt64(out var valFromDate) )
                                    {
                                        vd = valFromDate;
                                        // Server dates are Unix seconds converted to UTC, so 86400
                                        // is one day after the epoch. Out-of-range values throw
                                        // and end the whole loop through the general handler.
                                        var dt = DateTimeOffset.FromUnixTimeSeconds(vd);
                                        lf.ValidFromDate = dt.UtcDateTime;
                                    }
                                    long vtd = 0;
                                    // Same conversion as the start date. ValidToDate stays null
                                    // when the value is absent or not an integer.
                                    if (item.TryGetProperty("validUpToDate", out JsonElement validUpToDateElem) &&
                                            validUpToDateElem.TryGetInt64(out var validToDate))
                                    {
                                        vtd = validToDate;
                                        var dt = DateTimeOffset.FromUnixTimeSeconds(vtd);
                                        lf.ValidToDate = dt.UtcDateTime;
                                    }


                                    if (item.TryGetProperty("flags", out JsonElement flags))
                                    {
                                        lf.flags.cancelDetachRequired = TryGetBool(flags, "cancelDetachRequired");
                                        lf.flags.expired = TryGetBool(flags, "expired");
                                        lf.flags.isDetachAllowed = TryGetBool(flags, "isDetachAllowed");
                                        lf.flags.isDetachable = TryGetBool(flags, "isDetachable");
                                        lf.flags.rdpForbidden = TryGetBool(flags, "rdpForbidden");
                                        lf.flags.vmForbidden = TryGetBool(flags, "vmForbidden");
                                        lf.flags.vtcForbidden = TryGetBool(flags, "vtcForbidden");

                                    }

                                    Features.Add(lf); //Оставляем только интересующие нас разрешения
                                }
                            }
                            doc.Dispose();
                            GC.Collect();
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                        if (logger is not null)
                            logger.LogError($"Некорректный ответ от сервера {GCCServer}.\nResponse:\n'{response}'");
                    }
                    catch (Newtonsoft.Json.JsonReaderException)
                    {
                        if (logger is not null)
                            logger.LogError($"Некорректный ответ от сервера {GCCServer}.\nesponse:\n'{response}'");
                    }
                    catch (Exception ex)
                    {
                        if (logger is not null)
                            logger.LogError("LicensesGARVANEX.GetCount " + uri + " error: " + ex.Message);
                    }
                }

            return licensesCount;
        }

        /// <summary>
        /// Returns false when the property is missing or not a JSON boolean, so an absent flag
        /// reads as not set.
        /// </summary>
        private bool TryGetBool(JsonElement flags, string propertyName)
        {
            bool res = false;
            try
            {
                res = flags.GetProperty(propertyName).GetBoolean();


            }
            catch { return false; }
            return res;

        }
    }

    /// <summary>
    /// Класс разрешений
    /// </summary>
    public class LicenseFeatures
    {
        /// <summary>
        /// Количество найденных разрешений
        /// </summary>
        public int Count
        {
            get
            {
        #pragma warning disable CS8602 // Разыменование вероятной пустой ссылки.
                return features.Count();
        #pragma warning restore CS8602 // Разыменование вероятной пустой ссылки.
            }
        }

        /// <summary>
        /// Массив найденных разрешений
        /// </summary>
        public List<LicenseFeature> features { get; set; } = new List<LicenseFeature>();

        public LicenseFeatures()
        {
        }
    }

    /// <summary>
    /// Класс описывающий привилегии/разрешения
    /// </summary>
    public class LicenseFeature
    {
        public int consumptionMode { get; set; }
        public int currentRunCounterValue { get; set; }
        public int detachedResource { get; set; }
        public long dongleId { get; set; }

        /// <summary>
        /// Номер разрещения(он же номер привилегии)
        /// </summary>
        public int featureNumber { get; set; }
        /// <summary>
        /// Данные о состоянии разрешения
        /// </summary>
        public FeatureFlags flags { get; set; }
        public int floatingResource { get; set; }
        /// <summary>
        /// Максимальное количество одновременно работающих пользователей. Если равно 0, то количество не ограничено
        /// </summary>
        public int maxConcurrentResource { get; set; }
        /// <summary>
        /// Максимальное количество запусков
        /// </summary>
        public int maxRunCounter { get; set; }
        /// <summary>
        /// Наименование разрешения
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Номер модификации продукта
        /// </summary>
        public int productModification { get; set; }
        /// <summary>
        /// Имя продукта
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// Номер продукта
        /// </summary>
        public int productNumber { get; set; }
        public int remoteMode { get; set; }
        public int reservedResource { get; set; }
        /// <summary>
        /// Количество дней до окончания действия разрешения (-1) - в течение данного сеанса приложение будет работать с заблаговременной проверкой
        /// </summary>
        public int restOfLifeTimeDays { get; set; }
        public int sessionsCount { get; set; }
        public long validFromDate { get; set; }
        public long validUpToDate { get; set; }
        /// <summary>
        /// Объект описывающий вендора
        /// </summary>
        public FeatureVendor vendor { get; set; }

        /// <summary>
        /// Дата начала действия
        /// </summary>
        [JsonIgnore]
        public DateTime? ValidFromDate { get; set; }
        /// <summary>
        /// Дата окончания действия
        /// </summary>
        [JsonIgnore]
        public DateTime? ValidToDate { get; set; }


        /// <summary>
        /// Remaining days take precedence. Otherwise the dates decide: both give "from - to", only
        /// the start gives "с " plus it, only the end gives "до " plus it, and none gives "Без
        /// ограничений". A value of -1 days falls through to the dates.
        /// </summary>
        public string ValidInfo()
        {
            string validInfo = "";
            if (restOfLifeTimeDays > 0)
            {
                validInfo = $"Осталось: {restOfLifeTimeDays}дн.";
            }
            else
            {
                if (ValidFromDate != null)
                    validInfo = ValidToDate == null ? $"с {ValidFromDate.Value.ToString("dd.MM.yy")}" : "";

                if (ValidToDate != null)
                    validInfo = ValidFromDate == null ? $"до {ValidToDate.Value.ToString("dd.MM.yy")}" : $"{ValidFromDate.Value.ToString("dd.MM.yy")} - {ValidToDate.Value.ToString("dd.MM.yy")}";
            }
            return validInfo.Empty() ? "Без ограничений" : validInfo;
        }

        public LicenseFeature() { }
    }

    /// <summary>
    /// Объект описывающий состояние разрешения
    /// </summary>
    public class FeatureFlags
    {
        /// <summary>
        /// Перевод ключа на другой ПК выполняется перезагрузкой ключа
        /// </summary>
        public bool cancelDetachRequired { get; set; }
        /// <summary>
        /// Срок действия разрешения истек
        /// </summary>
        public bool expired { get; set; }
        public bool isDetachAllowed { get; set; }
        public bool isDetachable { get; set; }
        public bool rdpForbidden { get; set; }
        public bool vmForbidden { get; set; }
        public bool vtcForbidden { get; set; }

        public FeatureFlags() { }
    }

    /// <summary>
    /// Объект описывающий вендора
    /// </summary>
    public class FeatureVendor
    {
        /// <summary>
        /// Открытый код вендора
        /// </summary>
        public long publicCode { get; set; }
        /// <summary>
        /// Текст открытого кода вендора
        /// </summary>
        public string publicCodeText { get; set; }

        public FeatureVendor() { }
    }
}
