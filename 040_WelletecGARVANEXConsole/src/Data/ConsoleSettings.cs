/*
 * Holds one user's console parameters as ConsoleParam objects read through
 * ConsolePGSQLEngine.GetAppSettings. It also defines the built-in parameters together with their
 * choice lists. The constructor first passes the two per-user parameters to SaveConsoleParam over
 * a fresh connection, then reloads every setting into Parameters and numbers them for display with
 * Sort. The typed getters find names ignoring case and return 0, false or an empty string instead
 * of throwing. The static Add*Param methods each build one ConsoleParam and hand it to
 * SaveConsoleParam on the caller's connection. GetConsoleParamFromDB and SetSelectableParameter
 * work without an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Npgsql;
using static Welletec.GARVANEX.Common.StringExtensions;
using static Welletec.GARVANEX.Common.CommonFunc;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// The only instance state is the Parameters list, a snapshot for the username given to the
    /// constructor. UpdateParameter and GetConsoleParam refresh or extend it one parameter at a
    /// time.
    /// </summary>
    public class ConsoleSettings
    {
        /// <summary>
        /// Returns the raw ValueObject of the first parameter whose name matches ignoring case.
        /// Returns null when nothing matches, when the match holds no value, or when Parameters is
        /// null.
        /// </summary>
        public object GetParamValue(string param, string username)
        {

            ConsoleParam paramObj = Parameters?.Find(p => p.Name.Equals(param, StringComparison.InvariantCultureIgnoreCase));

            return paramObj?.ValueObject;
        }

        /// <summary>
        /// Starts empty so the getters work before any load. GetConsoleSettings assigns a new list
        /// rather than clearing this one, so a reference taken before a reload keeps the old
        /// contents.
        /// </summary>
        public List<ConsoleParam> Parameters = [];

        public ConsoleSettings(ConsolePGSQLEngine pgEngine, string username)
        {
            // The per-user parameters mail_allow and notify_bottom are handed to SaveConsoleParam
            // for this username before GetConsoleSettings reads the settings back.
            AddRequiredParams(pgEngine, username);
            GetConsoleSettings(pgEngine, username);
        }

        /// <summary>
        /// (int) unboxes, which succeeds only when ValueObject holds a boxed int. A boxed long 5 or
        /// the string "5" throws InvalidCastException, which is swallowed, so 0 is returned, the
        /// same as for a missing or null parameter.
        /// </summary>
        public int GetIntParameter(string name)
        {
            ConsoleParam param = Parameters.Find(p => p.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            int res = 0;

            if (param != null && param.ValueObject != null)
            {
                try
                {
                    res = (int)param.ValueObject;
                }
                catch { }
            }

            return res;
        }

        /// <summary>
        /// Same rule as GetIntParameter: only a boxed bool is read. The string "true" fails the
        /// cast and yields false.
        /// </summary>
        public bool GetBoolParameter(string name)
        {
            ConsoleParam param = Parameters.Find(p => p.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            bool res = false;

            if (param != null && param.ValueObject != null)
            {
                try
                {
                    res = (bool)param.ValueObject;
                }
                catch { }
            }

            return res;
        }

        /// <summary>
        /// A ValueObject that is not a string, such as a boxed int, fails the cast and yields an
        /// empty string, indistinguishable from a missing parameter.
        /// </summary>
        public string GetStringParameter(string name)
        {
            ConsoleParam param = Parameters.Find(p => p.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            string res = string.Empty;

            if (param != null && param.ValueObject != null)
            {
                try
                {
                    res = (string)param.ValueObject;
                }
                catch { }
            }

            return res;
        }

        /// <summary>
        /// Returns null on a miss. The match ignores case, while UpdateParameter removes entries by
        /// exact name.
        /// </summary>
        public ConsoleParam GetParameter(string name)
        {
            return Parameters.Find(p => p.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// When no param is passed, it is loaded from the database for this username. The result is
        /// null only when that load finds no row. A null obj resets the parameter; otherwise obj
        /// becomes its new value.
        /// </summary>
        public static ConsoleParam SetSelectableParameter(ConsoleParam param, object obj, ConsolePGSQLEngine pgEngine, string name, string username)
        {

            if (param == null)
            {
                param = GetConsoleParamFromDB(pgEngine, name, username);
            }

            if (param != null)
            {
                if (obj == null)
                {
                    param.Reset();
                }
                else
                {
                    // Converts obj to the parameter's type T. For example, obj "3" with T
                    // typeof(int) becomes a boxed 3. Convert.ChangeType throws for values it
                    // cannot convert, and nothing here catches that.
                    param.ValueObject = Convert.ChangeType(obj, param.T);

                    if (param.Selectable)
                    {
                        // Equals on boxed values only matches values of the same type, so this
                        // lookup finds an entry only when that entry's ValueObject is of type T
                        // too.
                        SelectableValue selobj = param.SelectSource?.Find(selObj => selObj.ValueObject != null && selObj.ValueObject.Equals(param.ValueObject));

                        if (selobj != null)
                        {
                            // Value takes the text of the matched choice.
                            param.Value = selobj.Value;
                        }
                        else
                        {
                            // When the new value matches no choice, Value is cleared while
                            // ValueObject keeps the converted value.
                            param.Value = string.Empty;
                        }
                    }
                }
            }

            return param;
        }

        /// <summary>
        /// Shared definitions in this class are saved under the username "noname", while per-user
        /// ones take the caller's username. This one has two choices stored as "false" and "true".
        /// </summary>
        public static void AddTaskAutolockedParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("task_autolocked", typeof(bool), "Автоматическая установка статуса \"Занят\"", true, false, false, false, null, false);
            consoleParam.Description = "Выполнять или нет автоматическую установку статуса \"Занят\" для всех ПК, указанных в задании, \nпри запуске задания. \nЕсли параметр = \"Отключена\", то установить статус \"Занят\" для ПК, указанных в задании, \nможно будет при запуске конкретного задания \n (это тоже будет считаться автоматической установкой)";
            consoleParam.SelectSource.Add(new SelectableValue("false", typeof(bool), "Отключена"));
            consoleParam.SelectSource.Add(new SelectableValue("true", typeof(bool), "Включена"));
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
        }
        /// <summary>
        /// Per-user flag saved under the caller's username. Neither AddRequiredParams overload
        /// calls it.
        /// </summary>
        public static void AddTaskAutoSaveParam(ConsolePGSQLEngine pgEngine, string username, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("task_autosave", typeof(bool), "Автоматическое сохранение заданий", true, false, true, false, null, false);
            consoleParam.Description = "Выполнять или нет автоматическое сохранение заданий, \nЕсли параметр = \"Включено\", то задание будет автоматически сохранено при закрытии приложения, \nпри переходе на другую вкладку, при изменении списка пк или типа задания. \n Кроме того, в этом режиме списки ПО для заданий \"Удаление ПО\" и \"Обновление ПО\" будут содержать только ПО, \nустановленное на пк, входящих в задание.";
            consoleParam.SelectSource.Add(new SelectableValue("false", typeof(bool), "Отключено"));
            consoleParam.SelectSource.Add(new SelectableValue("true", typeof(bool), "Включено"));
            pgEngine.SaveConsoleParam(consoleParam, username, true, false, conn);
        }

        /// <summary>
        /// Per-user flag; Sort places it directly after task_autosave whenever both are loaded.
        /// </summary>
        public static void AddLimitedProductListParam(ConsolePGSQLEngine pgEngine, string username, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("limited_product_list", typeof(bool), "Ограниченный список ПО", true, false, true, false, null, false);
            consoleParam.Description = "Если параметр = \"Включено\", то списки ПО для заданий \"Удаление ПО\" и \"Обновление ПО\" будут содержать только ПО, \nустановленное на пк, входящие в задание.\nДля установки этого параметра необходимо, чтобы было включено \"Автоматическое сохранение заданий\"";
            consoleParam.SelectSource.Add(new SelectableValue("false", typeof(bool), "Отключено"));
            consoleParam.SelectSource.Add(new SelectableValue("true", typeof(bool), "Включено"));
            pgEngine.SaveConsoleParam(consoleParam, username, true, false, conn);
        }

        /// <summary>
        /// The value here is a whole AutoTaskOptions object rather than a scalar, starting with
        /// SendOptions.None and mail notification off. It has no choice list.
        /// </summary>
        public static void AddAutoTaskOptionsParam(ConsolePGSQLEngine pgEngine, string username, NpgsqlConnection conn)
        {
            AutoTaskOptions autoTaskOptions = new AutoTaskOptions()
            {
                SendOptions = SendOptions.None,
                SendMailNotify = false,
            };

            ConsoleParam consoleParam = new ConsoleParam("autotask_options", typeof(AutoTaskOptions), "Автозадачи", false, autoTaskOptions, false, false, null, false);
            consoleParam.Description = "Настройки автоматической установки экспресс-обновлений";
            pgEngine.SaveConsoleParam(consoleParam, username, true, false, conn);
        }

        public static void AddTaskAutoUnlockedParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            // The stored numbers are hour counts, going by their labels: choosing "1 день" stores
            // 24, and 72 stands for three days.
            ConsoleParam consoleParam = new ConsoleParam("task_autounlocked", typeof(int), "Автоматическое освобождение ПК через", true, 0, false, false, null, false);
            consoleParam.SelectSource.Add(new SelectableValue("0", typeof(int), "Отключено"));
            consoleParam.SelectSource.Add(new SelectableValue("1", typeof(int), "1 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("2", typeof(int), "2 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("3", typeof(int), "3 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("4", typeof(int), "4 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("5", typeof(int), "5 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("6", typeof(int), "6 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("8", typeof(int), "8 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("10", typeof(int), "10 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("12", typeof(int), "12 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("14", typeof(int), "14 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("24", typeof(int), "1 день"));
            consoleParam.SelectSource.Add(new SelectableValue("48", typeof(int), "2 дня"));
            consoleParam.SelectSource.Add(new SelectableValue("72", typeof(int), "3 дня"));

            consoleParam.Description = "Автоматическое освобождение ПК через N часов/дней \nпосле установки статуса \"Занят\". \nЕсли ПК занят автоматически для выполнения задания, то \nосвобождение будет выполнено ТОЛЬКО ПОСЛЕ ЗАВЕРШЕНИЯ выполнения задания.";
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
        }
        public static void AddSessionTimeoutParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            // Offers hour counts from 1 to 8 plus a 0 entry labelled as off.
            ConsoleParam consoleParam = new ConsoleParam("session_timeout", typeof(int), "Таймаут сессии пользователя", true, 2, false, false, null, false);
            consoleParam.SelectSource.Add(new SelectableValue("0", typeof(int), "Отключен"));
            consoleParam.SelectSource.Add(new SelectableValue("1", typeof(int), "1 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("2", typeof(int), "2 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("3", typeof(int), "3 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("4", typeof(int), "4 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("5", typeof(int), "5 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("6", typeof(int), "6 ч"));
            consoleParam.SelectSource.Add(new SelectableValue("8", typeof(int), "8 ч"));
            consoleParam.Description = "Автоматическое освобождение сессии при отсутствии действий пользователя.";
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
        }

        /// <summary>
        /// Deletes every row with this parameter name, shared and personal alike. The name goes
        /// through SQLEscape before being spliced into the statement.
        /// </summary>
        public static void DeleteParam(string param, ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            string sql = "DELETE FROM console_settings WHERE parameter = '" + param.SQLEscape() + "'";
            pgEngine.ExecuteSQL(sql, conn, null);
        }

        public static void AddParallelInstalledProductsParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            // Each stored number is one tenth of its label: choosing "100" stores 10, "500" stores
            // 50, and 0 is the entry labelled as unlimited.
            ConsoleParam consoleParam = new ConsoleParam("parallel_installed_products", typeof(int), "Количество агентов, одновременно записывающих в БД данные об установленном ПО", true, 10, false, false, null, false);
            consoleParam.SelectSource.Add(new SelectableValue("0", typeof(int), "Не ограничено"));
            consoleParam.SelectSource.Add(new SelectableValue("5", typeof(int), "50"));
            consoleParam.SelectSource.Add(new SelectableValue("10", typeof(int), "100"));
            consoleParam.SelectSource.Add(new SelectableValue("15", typeof(int), "150"));
            consoleParam.SelectSource.Add(new SelectableValue("20", typeof(int), "200"));
            consoleParam.SelectSource.Add(new SelectableValue("25", typeof(int), "250"));
            consoleParam.SelectSource.Add(new SelectableValue("30", typeof(int), "300"));
            consoleParam.SelectSource.Add(new SelectableValue("50", typeof(int), "500"));
            consoleParam.Description = "Количество агентов, которые могут одновременно производить запись в БД информации об установленных продуктах. \nЧем ниже пропускная способность сети, тем более низкое значение параметра следует установить.";
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
        }
        /// <summary>
        /// Shared yes/no flag with choices stored as "false" and "true".
        /// </summary>
        public static void AddMiltiSessionEnabledParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("multi_session_enabled", typeof(bool), "Допускается одновременно несколько сессий одного пользователя", true, true, false, false, null, false);
            consoleParam.Description = "Если значение параметра  = \"Включено\", то допускается одновременно несколько сессий одного пользователя";
            consoleParam.SelectSource.Add(new SelectableValue("false", typeof(bool), "Нет"));
            consoleParam.SelectSource.Add(new SelectableValue("true", typeof(bool), "Да"));
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
        }

        /// <summary>
        /// Labels equal the stored numbers, from 50 to 600 tasks.
        /// </summary>
        public static void AddTaskArchivingParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("task_archiving", typeof(int), "Максимальное кол-во заданий", true, 100, false, false, null, false);
            consoleParam.SelectSource.Add(new SelectableValue("50", typeof(int), "50"));
            consoleParam.SelectSource.Add(new SelectableValue("100", typeof(int), "100"));
            consoleParam.SelectSource.Add(new SelectableValue("200", typeof(int), "200"));
            consoleParam.SelectSource.Add(new SelectableValue("300", typeof(int), "300"));
            consoleParam.SelectSource.Add(new SelectableValue("400", typeof(int), "400"));
            consoleParam.SelectSource.Add(new SelectableValue("500", typeof(int), "500"));
            consoleParam.SelectSource.Add(new SelectableValue("600", typeof(int), "600"));
            consoleParam.Description = "При превышении заданного количества, \nболее ранние задания автоматически отмечаются как архивные, \nчтобы не влиять на скорость работы приложения. \nАрхив можно просматривать, включив соответствующие настройки \nна странице <ЗАДАНИЯ>.";
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, true, conn);
        }

        /// <summary>
        /// Per-user parameter, returned so the caller can use it without reloading. The stored
        /// numbers count weeks going by their labels: 4 is one month and 24 is six months.
        /// </summary>
        public static ConsoleParam AddWidgectPersonalTaskIntervalParam(ConsolePGSQLEngine pgEngine, string username, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("widget_task_interval", typeof(int), "Период отображения заданий", true, 0, true, true, null, false);
            consoleParam.SelectSource.Add(new SelectableValue("0", typeof(int), "Не задан"));
            consoleParam.SelectSource.Add(new SelectableValue("1", typeof(int), "1 Неделя"));
            consoleParam.SelectSource.Add(new SelectableValue("2", typeof(int), "2 Недели"));
            consoleParam.SelectSource.Add(new SelectableValue("3", typeof(int), "3 Недели"));
            consoleParam.SelectSource.Add(new SelectableValue("4", typeof(int), "1 месяц"));
            consoleParam.SelectSource.Add(new SelectableValue("8", typeof(int), "2 месяца"));
            consoleParam.SelectSource.Add(new SelectableValue("12", typeof(int), "3 месяца"));
            consoleParam.SelectSource.Add(new SelectableValue("24", typeof(int), "6 месяцев"));
            consoleParam.Description = "Период для расчета статистики заданий, \nотображаемой в главном окне.";
            pgEngine.SaveConsoleParam(consoleParam, username, true, false, conn);
            return consoleParam;
        }

        /// <summary>
        /// Free-text string with no choice list, returned to the caller after saving.
        /// </summary>
        public static ConsoleParam AddLicenseManagerAddressParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("license_manager", typeof(string), "Адрес менеджера лицензий", false, "", false, true, null, false);
            consoleParam.Description = "Адрес менеджера лицензий";
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, true, conn);
            return consoleParam;
        }

        /// <summary>
        /// Stores featureNumbers.ToString(), so the text form of the LicenseFeatureNumbers value is
        /// what is saved. The display name and description are empty.
        /// </summary>
        public static ConsoleParam AddLicenseFeatureNumberParam(ConsolePGSQLEngine pgEngine, LicenseFeatureNumbers featureNumbers, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("license_feature_number", typeof(string), "", false, featureNumbers.ToString(), false, true, null, true);
            consoleParam.Description = "";
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
            return consoleParam;
        }

        /// <summary>
        /// Shared string parameter with an empty value and empty display texts, returned after
        /// saving.
        /// </summary>
        public static ConsoleParam AddLicenseManagerDisabledParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("license_manager_disabled", typeof(string), "", false, "", false, true, null, false);
            consoleParam.Description = "";
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
            return consoleParam;
        }
        /// <summary>
        /// Per-user flag; the username overload of AddRequiredParams saves it for each user whose
        /// settings are built.
        /// </summary>
        public static void AddMailAllowParam(ConsolePGSQLEngine pgEngine, string username, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("mail_allow", typeof(bool), "Разрешить уведомления на e-mail", true, false, true, false, null, false);
            consoleParam.Description = "Если параметр = \"Да\", то важные сообщения будут продублированы на электронную почту пользователя";
            consoleParam.SelectSource.Add(new SelectableValue("false", typeof(bool), "Нет"));
            consoleParam.SelectSource.Add(new SelectableValue("true", typeof(bool), "Да"));
            pgEngine.SaveConsoleParam(consoleParam, username, true, false, conn);
        }

        /// <summary>
        /// Per-user flag, also saved by the username overload of AddRequiredParams.
        /// </summary>
        public static void AddNotifyWindowBottomParam(ConsolePGSQLEngine pgEngine, string username, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("notify_bottom", typeof(bool), "Окно уведомлений снизу", true, false, true, true, null, false);
            consoleParam.Description = "Расположить окно уведомлений внизу";
            consoleParam.SelectSource.Add(new SelectableValue("false", typeof(bool), "Нет"));
            consoleParam.SelectSource.Add(new SelectableValue("true", typeof(bool), "Да"));
            pgEngine.SaveConsoleParam(consoleParam, username, true, false, conn);
        }

        /// <summary>
        /// Shared yes/no flag with choices stored as "false" and "true".
        /// </summary>
        public static void AddServerAgentsSeparateParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            ConsoleParam consoleParam = new ConsoleParam("server_agents_separate", typeof(bool), "Выделять серверных агентов", true, false, false, true, null, false);
            consoleParam.Description = "Выделять серверных агентов в отдельную группу, исключить их из группы \"Все компьютеры\"";
            consoleParam.SelectSource.Add(new SelectableValue("false", typeof(bool), "Нет"));
            consoleParam.SelectSource.Add(new SelectableValue("true", typeof(bool), "Да"));
            pgEngine.SaveConsoleParam(consoleParam, "noname", true, false, conn);
        }

        /// <summary>
        /// Narrower than the other DeleteParam. With a username, for example "ivan", only that
        /// user's personal row for the name is removed. Without one, only the shared row (personal
        /// = false) is removed.
        /// </summary>
        public static void DeleteParam(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn, string name, string username = "")
        {
            string sql = "DELETE FROM console_settings WHERE parameter = '" + name.SQLEscape() + "'";
            if (!username.Empty())
                sql += " AND personal = true AND username = '" + username.SQLEscape() + "'";
            else
                sql += " AND personal = false";
            pgEngine.ExecuteSQL(sql, conn, null);
        }

        /// <summary>
        /// Passes the seven shared definitions to SaveConsoleParam on the caller's connection,
        /// without opening one itself. The per-user parameters are handled by the other overload.
        /// </summary>
        public static void AddRequiredParams(ConsolePGSQLEngine pgEngine, NpgsqlConnection conn)
        {
            AddTaskAutolockedParam(pgEngine, conn);
            AddTaskAutoUnlockedParam(pgEngine, conn);
            AddTaskArchivingParam(pgEngine, conn);
            AddLicenseManagerAddressParam(pgEngine, conn);
            AddSessionTimeoutParam(pgEngine, conn);
            AddMiltiSessionEnabledParam(pgEngine, conn);
            AddServerAgentsSeparateParam(pgEngine, conn);
        }
        public static void AddRequiredParams(ConsolePGSQLEngine pgEngine, string username)
        {
            // The connection is disposed when the using block ends. If it cannot be obtained,
            // nothing is saved and no error reaches the caller.
            using (ConnectionResult result = pgEngine.GetConnection("AddRequiredParams"))
            {
                if (result.Connection != null && result.IsSuccess)
                {
                    AddMailAllowParam(pgEngine, username, result.Connection);
                    AddNotifyWindowBottomParam(pgEngine, username, result.Connection);
                }
            }
        }

        /// <summary>
        /// Replaces one cached parameter with a fresh copy from the database. If the database has
        /// no row for it, the parameter simply drops out of the list. Sort is not rerun, so
        /// OrderNum of the new entry is whatever the load left it.
        /// </summary>
        public void UpdateParameter(ConsolePGSQLEngine pgEngine,string parameter, string username)
        {
            Parameters.RemoveAll(prm => prm.Name == parameter);
            ConsoleParam cp = GetConsoleParamFromDB(pgEngine, parameter, username);
            if (cp != null)
            {
                Parameters.Add(cp);
            }
        }

        public bool GetConsoleSettings(ConsolePGSQLEngine pgEngine, string username)
        {
            // The list is replaced before querying, so a failed or empty read leaves Parameters
            // empty rather than stale.
            Parameters = new List<ConsoleParam>();
            List<object[]> dbCSettings = pgEngine.GetAppSettings(username);

            // False means no rows came back, and the instance then holds no parameters.
            if (dbCSettings.Count() == 0)
            {
                return false;
            }
            foreach (object[] dbParam in dbCSettings)
            {
                // Rows are read by position in the order shown below, with column 5 passed to the
                // constructor. A change in the column order of GetAppSettings shifts every field.
                // Text columns 5 to 8 are trimmed here.
                string jObj = (Convert.ToString(dbParam[5]) ?? "").Trim();
                ConsoleParam csParam = new ConsoleParam(jObj)
                {
                    Name = CommonFunc.DBString(dbParam[0]),
                    ValueJson = CommonFunc.DBString(dbParam[1]),
                    Selectable = CommonFunc.DBBool(dbParam[2]),
                    Clearable = CommonFunc.DBBool(dbParam[3]),
                    SelectSourceJson = CommonFunc.DBString(dbParam[4]),
                    Displayname = (Convert.ToString(dbParam[6]) ?? "").Trim(),
                    Description = (Convert.ToString(dbParam[7]) ?? "").Trim(),
                    ChangeUsername = (Convert.ToString(dbParam[8]) ?? "").Trim(),
                    ChangeDate = !System.DBNull.Value.Equals(dbParam[9]) ? Convert.ToDateTime(dbParam[9]) : null,
                    Personal = !System.DBNull.Value.Equals(dbParam[10]) && System.Convert.ToBoolean(dbParam[10]),
                    Username = CommonFunc.DBString(dbParam[11]),
                    SuperuserOnly = CommonFunc.DBBool(dbParam[12]),
                    Invisible = CommonFunc.DBBool(dbParam[13]),
                    PlatformID = !System.DBNull.Value.Equals(dbParam[14]) ? Convert.ToInt32(dbParam[14]) : null,
                    Id = CommonFunc.DBInt(dbParam[15]),
                };

                // SelectSourceJson is parsed into SelectSource only for selectable rows.
                if (csParam.Selectable)
                {
                    csParam.SelectSourceFromJson();
                }
                csParam.ValueFromJson();
                Parameters.Add(csParam);
            }
            // Numbering runs once, after every row has been added.
            Sort();
            return true;
        }

        /// <summary>
        /// Gives each parameter a display position in OrderNum without reordering the list itself.
        /// </summary>
        public void Sort()
        {
            int orderNum = 0;

            // First pass: alphabetical by Displayname, numbered from 0.
            foreach (ConsoleParam item in Parameters.OrderBy(p => p.Displayname).ToList())
            {
                item.OrderNum = orderNum++;
            }

            // Параметр "Ограниченный список ПО" должен быть сразу после 
            // параметра "Автоматическое сохранение заданий"

            ConsoleParam param1 = Parameters.Find(p => p.Name == "task_autosave");
            ConsoleParam param2 = Parameters.Find(p => p.Name == "limited_product_list");

            if (param1 != null && param2 != null)
            {
                // Example: if task_autosave got 5 and limited_product_list got 2, the smaller
                // number 2 goes to task_autosave and 3 to limited_product_list. Items numbered
                // below 2 keep their numbers.
                orderNum = Math.Min(param1.OrderNum, param2.OrderNum);
                param1.OrderNum = orderNum;
                param2.OrderNum = ++orderNum;
                // Every other item that has 3 or more is renumbered from 4 upward, in the order it
                // appears in Parameters, which freeing position 3 requires.
                foreach (ConsoleParam item in Parameters.Where(p => p.OrderNum >= orderNum && p.Name != "limited_product_list").ToList())
                {
                    item.OrderNum = ++orderNum;
                }
            }
        }

        /// <summary>
        /// Returns the cached parameter if present; otherwise loads it and adds it to the list
        /// without re-sorting. A null engine returns null even when the parameter is cached.
        /// </summary>
        public ConsoleParam GetConsoleParam(ConsolePGSQLEngine pgEngine, string paramName, string username)
        {
            if (pgEngine != null)
            {
                ConsoleParam param = GetParameter(paramName);
                if (param == null)
                {
                    param = GetConsoleParamFromDB(pgEngine, paramName, username);
                    if (param != null)
                    {
                        Parameters.Add(param);
                    }
                }
                return param;
            }
            else
                return null;
        }

        /// <summary>
        /// Reads one parameter straight from the database without touching any cache. Returns null
        /// for a null engine or when no row exists.
        /// </summary>
        public static ConsoleParam GetConsoleParamFromDB(ConsolePGSQLEngine pgEngine, string param, string username)
        {
            ConsoleParam retVal = null;
            if (pgEngine != null)
            {
                List<object[]> dbCSettings = pgEngine.GetAppSettings(param, username);
                if (dbCSettings.Count() == 0)
                {
                    return null;
                }
                // Only the first row is used when several match.
                object[] dbParam = dbCSettings[0];

                // Unlike GetConsoleSettings, the text columns here go through DBString and are not
                // trimmed.
                string jObj = CommonFunc.DBString(dbParam[5]);
                retVal = new ConsoleParam(jObj)
                {
                    Name = CommonFunc.DBString(dbParam[0]),
                    ValueJson = CommonFunc.DBString(dbParam[1]),
                    Selectable = CommonFunc.DBBool(dbParam[2]),
                    Clearable = CommonFunc.DBBool(dbParam[3]),
                    SelectSourceJson = CommonFunc.DBString(dbParam[4]),
                    Displayname = CommonFunc.DBString(dbParam[6]),
                    Description = CommonFunc.DBString(dbParam[7]),
                    ChangeUsername = CommonFunc.DBString(dbParam[8]),
                    ChangeDate = !System.DBNull.Value.Equals(dbParam[9]) ? Convert.ToDateTime(dbParam[9]) : null,
                    Personal = !System.DBNull.Value.Equals(dbParam[10]) && System.Convert.ToBoolean(dbParam[10]),
                    Username = CommonFunc.DBString(dbParam[11]),
                    SuperuserOnly = CommonFunc.DBBool(dbParam[12]),
                    Invisible = CommonFunc.DBBool(dbParam[13]),
                    PlatformID = !System.DBNull.Value.Equals(dbParam[14]) ? Convert.ToInt32(dbParam[14]) : null,
                    Id = CommonFunc.DBInt(dbParam[15]),
                };

                if (retVal.Selectable)
                {
                    retVal.SelectSourceFromJson();
                }
                retVal.ValueFromJson();
            }
            return retVal;
        }

    }
}
