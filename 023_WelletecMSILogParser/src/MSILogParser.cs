/*
 * Reads the text of an MSI installer log, turns matching lines into LogNodeInfo records and builds
 * a short report from them. ParsingTextAsinc splits the text into lines and tests each line
 * against every keyword in _journalKeys. ParseString and its helpers fill the records and update
 * shared state: action positions, EIC errors, the critical flag and the main-thread text.
 * ParseActionEnded links each action end back to its "Doing action" record through _actions and
 * _actionsInLogs. The constructor loads the critical lists and the code table from a config
 * folder, or from embedded resources. GetResultString formats the result once and caches it until
 * Reset.
 */
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Welletec.MSILogParser
{
    /// <summary>
    /// Holds two kinds of state. Configuration is loaded once by the constructor. Per-parse state
    /// (_logs, _actions, _actionsInLogs, _eicErrors, the flags and the cached output) is cleared by
    /// Reset and filled in line order by one parse run.
    /// </summary>
    public class MSILogParser
    {
        /// <summary>
        /// Посление ключевые слова всех MSI-к журналов в порядке важности.
        /// </summary>
        private string[] _journalKeys = new string[] { "PROPERTY CHANGE", "Note", "MSI_LUA", "Doing action", "Продукт", "Product", "RESTART MANAGER", "EIC Error", "EIC Error ", "Описание проблемы", "Завершение действия", "Действие закончено", "Action ended", "MainEngineThread" };

        /// <summary>
        /// Список критических ошибок (это действия, при выполнении которых, при возврате кода 2 или 3), происхости критичсекая ошибка.
        /// </summary>
        private string[] _criticalActions = new string[] {"eicDTFCheckObsoleteAndRelations" , "LaunchConditions", "eicCheckObsolete" };

        /// <summary>
        /// История кодов возвратов и их описания
        /// ключ - код возврата 
        /// значение - описдание
        /// </summary>
        private Dictionary<string, string> _codeDescription = new Dictionary<string, string>
        {
            {"1314", "Указанный путь [{0}] недоступен." },
            {"1321", "У установщика недостаточно прав для изменения этого файла: [{0}]."},
            {"1322", "Недопустимая часть пути к папке [{0}]. Она либо пуста, либо превышает длину, разрешенную системой."},
            {"1325", "Путь к папке [{0}] содержит слова, недопустимые в путях к папкам."},
            {"1402", "Не удалось открыть ключ: [{0}]. Системная ошибка [{1}]."},
            {"1706", "Не удалось найти допустимый источник для продукта [{0}]."},
            {"1707", "Операция установки выполнена успешно."},
            {"1708", "Сбой операции установки."},
            {"1709", "Продукт: [{0}] -- [{1}]"},
            {"1728", "Настройка успешно завершена."},
            {"1903", "Планирование операции перезапуска: удаление файла [{0}]. Для завершения операции необходимо перезапустить."},
            {"2203", "База данных: [{0}]. Не удается открыть файл базы данных. Системная ошибка [{1}]."},
            {"2205", "База данных: [{0}]. Таблица не существует [{1}]."},
            {"2228", "База данных: [{0}]. Неизвестная таблица [{1}] в SQL-запросе: [{2}]."},
            {"2262", "Stream не существует: [{0}]. Системная ошибка: [{1}]."},
            {"2265", "Не удалось зафиксировать хранилище. Системная ошибка: [{1}]."},
            {"2318", "Файл не существует: [{0}]."},
            {"2711", "Указанное имя компонента [{0}] не найдено в таблице компонентов."},
            {"2727", "Запись каталога [{0}] не существует в таблице Каталог."},
            {"2898", "Для стиля текста [{0}] система создала шрифт [{1}] в [{2}] наборе символов."},
            };

        /// <summary>
        /// История кодов главного потока и их описания
        /// ключ - код завершения 
        /// значение - описдание
        /// </summary>
        private Dictionary<string, string> _endCodeDescriptions = new Dictionary<string, string>
        {
            {"0","Действие выполнено успешно."},
            {"13","Недопустимые данные."},
            {"87","Один из параметров был недопустимым."},
            {"1601","Не удалось получить доступ к службе установщика Windows. Обратитесь в службу поддержки, чтобы убедиться, что служба установщика Windows правильно зарегистрирована."},
            {"1602","Установка отменена пользователем."},
            {"1603","Во время установки произошла неустранимая ошибка."},
            {"1604","Установка приостановлена, не завершена."},
            {"1605","Это действие допустимо только для продуктов, установленных в данный момент."},
            {"1606","Идентификатор компонента не зарегистрирован."},
            {"1607","Идентификатор компонента не зарегистрирован."},
            {"1608","Это неизвестное свойство."},
            {"1609","Дескриптор находится в недопустимом состоянии."},
            {"1610","Данные конфигурации для этого продукта повреждены. Обратитесь в службу поддержки."},
            {"1611","Квалификатор компонента отсутствует."},
            {"1612","Источник установки для этого продукта недоступен. Убедитесь, что источник существует и вы можете получить к нему доступ."},
            {"1613","Этот пакет установки не может быть установлен службой установщика Windows. Необходимо установить пакет обновления Windows, содержащий более новую версию службы установщика Windows."},
            {"1614","Продукт удаляется."},
            {"1615","Синтаксис SQL-запроса недопустим или не поддерживается."},
            {"1616","Поле записи не существует."},
            {"1618","Еще одна установка уже выполняется. Прежде чем продолжить установку, завершите установку. "},
            {"1619","Не удалось открыть этот пакет установки. Убедитесь, что пакет существует и доступен, или обратитесь к поставщику приложения, чтобы убедиться, что это допустимый пакет установщика Windows."},
            {"1620","Не удалось открыть этот пакет установки. Обратитесь к поставщику приложения, чтобы убедиться, что это допустимый пакет установщика Windows."},
            {"1621","Произошла ошибка при запуске пользовательского интерфейса службы установщика Windows. Обратитесь в службу поддержки."},
            {"1622","Произошла ошибка при открытии файла журнала установки. Убедитесь, что указанное местоположение файла журнала существует и доступно для записи."},
            {"1623","Этот язык этого пакета установки не поддерживается вашей системой."},
            {"1624","Произошла ошибка при применении преобразований. Убедитесь, что указанные пути преобразования являются допустимыми."},
            {"1625","Эта установка запрещена системной политикой. Обратитесь к системному администратору."},
            {"1626","Не удалось выполнить функцию."},
            {"1627","Во время выполнения функции произошел сбой."},
            {"1628","Указана недопустимая или неизвестная таблица."},
            {"1629","Предоставленные данные являются неправильным типом."},
            {"1630","Данные этого типа не поддерживаются."},
            {"1631","Не удалось запустить службу установщика Windows. Обратитесь в службу поддержки."},
            {"1632","Папка Temp либо заполнена, либо недоступна. Убедитесь, что папка Temp существует и в нее можно выполнять запись."},
            {"1633","Этот пакет установки не поддерживается на этой платформе. Обратитесь к поставщику приложения."},
            {"1634","Компонент не используется на этом компьютере."},
            {"1635","Не удалось открыть этот пакет исправлений. Убедитесь, что пакет исправлений существует и доступен, или обратитесь к поставщику приложения, чтобы убедиться, что это допустимый пакет исправлений установщика Windows."},
            {"1636","Не удалось открыть этот пакет исправлений. Обратитесь к поставщику приложения, чтобы убедиться, что это допустимый пакет исправлений установщика Windows."},
            {"1637","Этот пакет исправлений не может быть обработан службой установщика Windows. Необходимо установить пакет обновления Windows, содержащий более новую версию службы установщика Windows."},
            {"1638","Другая версия этого продукта уже установлена. Установка этой версии не может быть продолжена. Чтобы настроить или удалить существующую версию этого продукта, используйте команду Установка и удаление программ в панель управления."},
            {"1639","Недопустимый аргумент командной строки. Подробные сведения о командной строке см. в пакете SDK установщика Windows."},
            {"1640","Текущему пользователю не разрешено выполнять установки из клиентского сеанса сервера, на котором запущена служба роли сервера терминалов."},
            {"1641","Установщик инициировал перезагрузку. Сообщение указывает на успешное завершение действия."},
            {"1642","Установщик не может установить обновление, так как обновляемая программа может отсутствовать или обновление обновляет другую версию программы. Убедитесь, что обновляемая программа существует на компьютере и что у вас есть правильное обновление."},
            {"1643","Пакет исправлений не разрешен системной политикой."},
            {"1644","Системная политика не допускает одну или несколько настроек."},
            {"1645","Установщик Windows не разрешает установку из подключения к удаленному рабочему столу."},
            {"1646","Пакет исправлений не является съемным пакетом исправлений."},
            {"1647","Исправление не применяется к этому продукту."},
            {"1648","Не удалось найти допустимую последовательность для набора исправлений."},
            {"1649","Удаление исправлений запрещено политикой."},
            {"1650","Недопустимые данные исправления XML."},
            {"1651","Пользователю с правами администратора не удалось применить исправление для приложения, управляемого пользователем, или приложения для каждого компьютера, которое находится в объявленном состоянии."},
            {"1652","Установщик Windows недоступен, если компьютер находится в безопасном режиме. Выйдите из безопасного режима и повторите попытку или попробуйте восстановить систему , чтобы вернуть компьютер в предыдущее состояние. Доступно начиная с установщика Windows версии 4.0."},
            {"1653","Не удалось выполнить транзакцию с несколькими пакетами, так как откат был отключен. Установка с несколькими пакетами не может выполняться, если откат отключен. Доступно начиная с установщика Windows версии 4.5."},
            {"1654","Приложение, которое вы пытаетесь запустить, не поддерживается в этой версии Windows. Пакет установщика Windows, исправление или преобразование, которые не были подписаны корпорацией Майкрософт, не могут быть установлены на компьютере ARM."},
            {"3010","Для завершения установки требуется перезагрузка. Сообщение указывает на успешное завершение действия." }
        };


        /// <summary>
        /// Список критических записей (это записи, при появлении которых в журнале выполнение установки будет признано некорректным 
        /// </summary>
        private string[] _criticalNote = new string[] { "1708" };

        /// <summary>
        /// Префикс дублирующихся записей в журналах формата WiX v1.0 и v1.1
        /// </summary>

        private string _msi = "MSI";

        private string _msiSpletter = "]:";

        private string _header = "===";

        /// <summary>
        /// Список логов из исходного файла
        /// </summary>
        private List<LogNodeInfo> _logs = new List<LogNodeInfo>();

        /// <summary>
        /// Список записей ошибок EIC из исходного файла
        /// </summary>
        private List<LogNodeInfo> _eicErrors  = new List<LogNodeInfo>();

        /// <summary>
        /// Соответсвие действий и позиций в исходном файле, ключ - действие, значение номер строки в исходном файле,
        /// в которой найден ключ "Doing action"
        /// </summary>
        private Dictionary<string, int> _actions = new Dictionary<string, int>();

        /// <summary>
        /// Соответсвие действий и позиций в списке журналлов, ключ - действие, значение номер строки в списке логов,
        /// в который записано соотвествующее действие "Doing action"
        /// </summary>
        private Dictionary<string, int> _actionsInLogs = new Dictionary<string, int>();

        /// <summary>
        /// Массив строк из исходного файла
        /// </summary>
        private string[] _logLines = new string[] { };

        /// <summary>
        /// Флаг наличия критической ошибки в журнале
        /// </summary>
        private bool _hasCriticalError  = false;

        /// <summary>
        /// Результирующая строка от главного потока установки
        /// </summary>
        private string _mainEngineThread = string.Empty;

        /// <summary>
        /// Результирующая строка последнего действия
        /// </summary>
        private string _lastOutput = string.Empty;

        /// <summary>
        /// Путь к директории файлов конфигурации
        /// </summary>
        private string _configDirectory = string.Empty;

        /// <summary>
        /// Конструктор
        /// </summary>
        public MSILogParser()
        {
            // Set when the assembly folder can't be found, so that only the embedded resources are
            // used and the file system is not touched.
            bool useDefaultSettings = false;

            string dir = string.Empty;
            dir = Assembly.GetExecutingAssembly().Location;
            // The ?? turns a null directory into an empty string, so the single IsNullOrEmpty
            // check below covers both the null and the empty case.
            dir = Path.GetDirectoryName(dir) ?? string.Empty;
            if (string.IsNullOrEmpty(dir)){
                Console.WriteLine("Не удалось вычислить путь к директории с файлами конфиграций!");
                useDefaultSettings = true;
            }

            if (useDefaultSettings)
            {
                UseDefaultSetting();
            }
            else
            {
                try
                {
                    // The config folder sits next to the running assembly and is created on first
                    // use. Any I/O error in this block sends control to the catch, which falls
                    // back to the resources.
                    _configDirectory = Path.Combine(dir, "MSIParserConfig");
                    if (!Directory.Exists(_configDirectory))
                    {
                        Directory.CreateDirectory(_configDirectory);
                    }
                    string criticalActionsPath = Path.Combine(_configDirectory, "CriticalActions.conf");
                    // A missing file is first written from the embedded resource and then read
                    // back below. If SaveSetting fails, it only prints a message, so the read that
                    // follows throws and the catch loads the defaults.
                    if (!File.Exists(criticalActionsPath)) {
                        Console.WriteLine($"Файл конфигурации '{criticalActionsPath}' не найден! ");
                        Console.WriteLine($"Файл конфигурации '{criticalActionsPath}' будет создан с настройками по умолчанию! ");
                        string str = GetDefaultSetting("CriticalActions");
                        SaveSetting(criticalActionsPath, str);
                    }
                    // Each line becomes one action name. ActionIsCritacal compares names with
                    // exact equality, so a line with extra spaces would not match any action.
                    _criticalActions = File.ReadAllLines(Path.Combine(_configDirectory, "CriticalActions.conf"));

                    string criticalNotePath = Path.Combine(_configDirectory, "CriticalNote.conf");
                    if (!File.Exists(criticalNotePath))
                    {
                        Console.WriteLine($"Файл конфигурации '{criticalNotePath}' не найден! ");
                        Console.WriteLine($"Файл конфигурации '{criticalNotePath}' будет создан с настройками по умолчанию! ");
                        string str = GetDefaultSetting("CriticalNote");
                        SaveSetting(criticalNotePath, str);
                    }
                    // Each line is one Note code, compared exactly against a record's SubKey by
                    // NoteIsCritical.
                    _criticalNote = File.ReadAllLines(Path.Combine(_configDirectory, "CriticalNote.conf"));

                    string errorCodePath = Path.Combine(_configDirectory, "ErrorCode.json");
                    if (!File.Exists(errorCodePath))
                    {
                        Console.WriteLine($"Файл конфигурации '{errorCodePath}' не найден! ");
                        Console.WriteLine($"Файл конфигурации '{errorCodePath}' будет создан с настройками по умолчанию! ");
                        string str = GetDefaultSetting("ErrorCode");
                        SaveSetting(errorCodePath, str);
                    }
                    var jsonString = File.ReadAllText(Path.Combine(_configDirectory, "ErrorCode.json"));
                    // Merges the JSON entries into _codeDescription. An entry overwrites a
                    // built-in description with the same code, and built-in codes that are not in
                    // the file stay as they are.
                    LoadErrorCode(jsonString);
                }
                catch (Exception e) 
                {
                    // Reached on any exception in the block above, including a failure to read or
                    // deserialize the config files. Values loaded before the failure are replaced
                    // by the resource defaults.
                    UseDefaultSetting();
                    Console.WriteLine("Используются настройки по умолчанию! Так как произошла ошибка при работе с файловой системой!\n" + e.Message + " ");
                }
            }
        }

        /// <summary>
        /// Использует настройки по умолчанию
        /// </summary>
        private void UseDefaultSetting()
        {
            // The resource text is split on '\n' with empty entries dropped, and TrimArray then
            // removes '\r' and spaces. For example, "LaunchConditions\r\n" becomes
            // "LaunchConditions", so exact comparisons still match.
            _criticalActions = GetDefaultSetting("CriticalActions").Split('\n', StringSplitOptions.RemoveEmptyEntries);
            _criticalActions = TrimArray(_criticalActions);
            _criticalNote = GetDefaultSetting("CriticalNote").Split('\n', StringSplitOptions.RemoveEmptyEntries);
            _criticalNote = TrimArray(_criticalNote);
            string jsonCode = GetDefaultSetting("ErrorCode");
            LoadErrorCode(jsonCode);
        }

        /// <summary>
        /// Сохранение строки в файл
        /// </summary>
        /// <param name="path"> Путь к файлу </param>
        /// <param name="str"> Строка для записи </param>
        private void SaveSetting(string path, string str)
        {
            try
            {
                // Failures are only reported to the console and not rethrown. The caller finds out
                // through the read that follows.
                File.WriteAllText(path, str);
            }
            catch (Exception e)
            {
                Console.WriteLine($"Используются настройки по умолчанию! Так как создание файла конфигурации '{path}' не удалось!\n{e.Message} ");
            }
        }

        /// <summary>
        /// Возвращает настройки по умолчанию 
        /// </summary>
        /// <param name="name"> Имя блока настроек </param>
        /// <returns></returns>
        private string GetDefaultSetting(string name)
        {
            // A resource that is missing or not a byte array gives an empty array, and so an empty
            // string. The name must match a resource key such as "CriticalActions", "CriticalNote"
            // or "ErrorCode".
            byte[] resurse = (MSIParserResourses.ResourceManager.GetObject(name) as byte[]) ?? new byte[] { };
            return Encoding.UTF8.GetString(resurse);
        }


        /// <summary>
        /// Сброс сост. объекта
        /// </summary>
        public void Reset()
        {
            // Must run before each new parse, because records, action maps and EIC errors would
            // otherwise pile up across files. _logLines is not cleared here; the next parse
            // replaces it.
            _logs.Clear();
            _actions.Clear();
            _actionsInLogs.Clear();
            _eicErrors.Clear();
            _hasCriticalError = false;
            _mainEngineThread = string.Empty;
            // Clearing the cache makes the next GetResultString call build the report again
            // instead of returning the previous file's text.
            _lastOutput = string.Empty;
        }
        #region Публичные методы

        /// <summary>
        /// Асинхронный метод парсинга журнала
        /// </summary>
        /// <param name="file"> Путь к файлу для анализа </param>
        /// <returns></returns>
        public async Task<string> ParsingFileAsync(string file)
        {
            Debug.WriteLine("\tStart ParsingFile");
            // For a path that does not exist, the method returns a message instead of throwing.
            // Reset is not called in that case, so the state of the previous parse remains.
            if (File.Exists(file))
            {
                var content = await File.ReadAllTextAsync(file);
                // NUL characters are removed before splitting, so they can't end up inside matched
                // keys or values.
                content = content.Replace("\0", ""); //Удаляем нулевые символы
                return await ParsingTextAsinc(content);
            }
            else return "Файл недоступен";

        }

        /// <summary>
        /// Асинхронный метод парсинга журнала
        /// </summary>
        /// <param name="content"> Тектовое содержимое журнала </param>
        /// <returns></returns>
        public async Task<string> ParsingTextAsinc(string content)
        {
            Debug.WriteLine("\tStart ParsingText");

            // Called before the worker task starts, so the task always begins with empty lists and
            // maps.
            Reset();

            // The parse runs on a thread-pool thread and changes the instance fields there. The
            // caller gets the result only after the task has finished.
            await Task.Run(() =>
            {

                // Splitting on '\n' alone leaves a trailing '\r' on CRLF lines. It is trimmed per
                // line before parsing, but EIC continuation lines are copied with it.
                _logLines = content.Split('\n');

                // i is passed by ref to ParseString. An EIC error record moves i past its
                // continuation lines, and the loop then goes on after them.
                for (int i = 0; i < _logLines.Length; i++)
                {
                    // Tracks whether any keyword produced a record for this line. Only lines with
                    // no record go on to the action-end search below.
                    bool logNodeInfoAdded = false;

                    // All keywords are tried without stopping at the first hit, so one line can
                    // give several records or none. For "EIC Error : x", both "EIC Error" and "EIC
                    // Error " match, but only the "EIC Error :" key reaches a switch case.
                    for (int j = 0; j < _journalKeys.Length; j++)
                    {

                        // The interpolation turns {0} into the digit 0, so the optional leading
                        // class is whitespace, '|', '.' or '0'. Because that part is optional, the
                        // key matches anywhere, followed by an optional colon and one whitespace
                        // character. For example, "...]: Doing action: InstallFiles" matches "
                        // Doing action: ".
                        Regex regExKey = new Regex(@$"[\s|.{0}]?{_journalKeys[j]}:?\s");

                        if (regExKey.IsMatch(_logLines[i]))
                        {
                            string findKey = regExKey.Match(_logLines[i]).Value;

                            // The matched text, which may carry a leading character, is passed as
                            // the key. ParseString trims it before choosing a case.
                            LogNodeInfo? logNodeInfo = ParseString(_logLines[i].Trim('\r'), findKey, ref i);
                            // ParseString returns null for keys that have no case, such as
                            // "RESTART MANAGER" or a key text that differs from every case label.
                            if (logNodeInfo != null)
                            {
                                _logs.Add(logNodeInfo);
                                logNodeInfoAdded = true;
                            }
                        }
                    }
                    if (!logNodeInfoAdded)
                    {
                        // Handles action-end lines whose keyword is not in _journalKeys by looking
                        // for any action name already seen in a "Doing action" record. The path
                        // below only reads _actions, so enumerating it here does not fail.
                        foreach (var action in _actions.Keys)
                        {
                            // Action names are inserted into the pattern without escaping. The
                            // pattern needs whitespace, the name, a dot, some text, whitespace,
                            // one digit and a dot. For example, " InstallFiles. Возвращаемое
                            // значение 1." matches.
                            Regex regExKey = new Regex(@"\s" + action + @"\..+\s\d\.");
                            var str = _logLines[i];
                            if (regExKey.IsMatch(str))
                            {
                                string findKey = regExKey.Match(str).Value;

                                string newKey = "Action ended";
                                // Only the matched part of the line is passed, with the fixed key
                                // "Action ended". ParseString does not find that key in the text,
                                // keeps the whole text, and sends it to ParseActionEnded.
                                LogNodeInfo? logNodeInfo = ParseString(findKey.Trim('\r'), newKey, ref i);
                                if (logNodeInfo != null)
                                {
                                    _logs.Add(logNodeInfo);
                                    logNodeInfoAdded = true;
                                }
                            }
                        }
                    }
                }
            });
            // Builds the report from the state the task has just filled. It is cached until the
            // next Reset.
            return GetResultString();
        }

        #endregion

        #region Формирование строки результата

        /// <summary>
        /// Формирует результирующую строку
        /// </summary>
        /// <returns></returns>
        public string GetResultString()
        {
            // A non-empty cache is returned as is, so repeated calls without a new parse give the
            // same text.
            if (!string.IsNullOrEmpty(_lastOutput))
                return _lastOutput;
            else
            {
                StringBuilder result = new StringBuilder();

                // Set by ActionIsCritacal, NoteIsCritical or ParseNote. Product and
                // problem-description records marked critical do not set it on their own.
                if (_hasCriticalError)
                {
                    result.AppendLine(EicErrorsToString("Error"));

                    for (int i = 0; i < _logs.Count; i++) 
                    {
                        // Each critical record is printed. If it is linked to a "Doing action"
                        // record, every record from that start up to and including this one is
                        // printed after it as context.
                        LogNodeInfo log = _logs[i];
                        if (log.IsCritical)
                        {
                            result.AppendLine($"{log}\n");
                            // DoingActionsLine and DoingActionsLineInLogs are filled together from
                            // the same action name, and both maps get their entries in the same
                            // "Doing action" case, so testing one of them is enough.
                            if (log.DoingActionsLine >= 0)
                            {
                                // For example, a start record at _logs[10] and a critical end at
                                // _logs[25] print records 10 to 25, 16 in all, so the end record
                                // appears a second time.
                                for (int j = log.DoingActionsLineInLogs; j <= i; j++)
                                {
                                    result.AppendLine(_logs[j].ToString());
                                }
                                result.AppendLine();
                            }
                        }
                    }
                }
                else
                {
                    // Without a critical error, EIC errors are shown as warnings, and only records
                    // with codes 1707 or 1728 are listed. The built-in table describes these as
                    // successful completion.
                    result.AppendLine(EicErrorsToString("Warning"));
                    
                    foreach (LogNodeInfo log in _logs)
                    {
                        // PROPERTY CHANGE records are skipped because their SubKey holds property
                        // text, not a code.
                        if (log.LogKey != "PROPERTY CHANGE")
                            if (log.SubKey == "1707" || log.SubKey == "1728")
                                result.AppendLine(log.ToString());
                    }
                }
                // Added in both branches. It stays empty when no MainEngineThread line had a code
                // found in _endCodeDescriptions.
                result.AppendLine(_mainEngineThread);

                _lastOutput = result.ToString();
                return _lastOutput;
            }
        }

        /// <summary>
        /// Представление оошибок EIC в виде строки
        /// </summary>
        /// <param name="type"> Тип ошибки </param>
        /// <returns></returns>
        private string EicErrorsToString( string type)
        {
            StringBuilder result = new StringBuilder();
            // Returns an empty string when there are no EIC errors, so no header or frame is
            // printed.
            if (_eicErrors.Count > 0) 
            {
                result.AppendLine($"****** {type} ******");
                foreach (LogNodeInfo log in _eicErrors)
                {
                    result = result.AppendLine(log.ToString());
                }
                result.AppendLine("********************");
            }
            return result.ToString();
        }
        #endregion
        /// <summary>
        /// Выводит все записи в консоль
        /// </summary>
        private void WriteAll()
        {

            // Prints records to the console and waits for Enter after every 1000 records.
            int count = 0;
            foreach (var log in _logs)
            {
                Console.WriteLine(log);
                count++;
                if (count >= 1000)
                {
                    Console.ReadLine();
                    count = 0;
                }
                
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Возвращает признак критичности действия
        /// </summary>
        /// <param name="action"> Действие </param>
        /// <returns></returns>
        private bool ActionIsCritacal(string action)
        {
            for (int i = 0; i < _criticalActions.Length; i++)
            {
                // Exact, case-sensitive name comparison. A match also sets _hasCriticalError, so
                // calling this changes the report even if the result is ignored.
                if (_criticalActions[i] == action)
                {
                    _hasCriticalError = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Возвращает признак критичности записи
        /// </summary>
        /// <param name="note"> Запись лога</param>
        /// <returns></returns>
        private bool NoteIsCritical(LogNodeInfo note)
        {
            for (int i = 0; i < _criticalNote.Length; i++)
            {
                // Compares the record's SubKey exactly with each configured code. A match also
                // sets _hasCriticalError.
                if (note.SubKey == _criticalNote[i])
                {
                    _hasCriticalError = true;
                    return true;
                }
            }
            return false;
        }
        #region Парсинг

        /// <summary>
        ///  Метод парсинга кода записи и её распределения по методам обработки 
        /// Проводит парсинг строку в соотвествии с полученным ключом типов записи и создает экземпляр класса 'LogNodeInfo'
        /// </summary>
        /// <param name="line"> Строка</param>
        /// <param name="key"> Ключ </param>
        /// <param name="lineNumber"> Номер строки</param>
        /// <returns></returns>
        private LogNodeInfo? ParseString(string line, string key, ref int lineNumber)
        {
            string keyStr = key.Trim();
            string value = string.Empty;
            // Only the first occurrence of the key counts. If the key is not found, or starts at
            // position 0, the line keeps its full text, including the key, and no prefix value is
            // taken.
            int index = line.IndexOf(keyStr);
            if (index > 0)
            {
                // The text before the key, such as a log header, is kept as a possible first
                // value.
                value = line.Substring(0, index).Trim(); //Срезаем часть до ключевого слова
                line = line.Substring(index + keyStr.Length); //Срезаем часть записи с ключевым словом
            }

            // A prefix starting with "MSI" is dropped, so for such lines Values starts with the
            // parsed fields. That lines up {0} in descriptions with the first field after the
            // code.
            if (value.StartsWith(_msi)) value = string.Empty; //Сразу Удаляем дубликат в лог файлах, формат которых WiX v1.0 и v1.1
                // This runs on every call; it does not depend on the if statement above, whatever
                // the indentation suggests.
                Debug.WriteLine($"\t{keyStr} - {line}");

            // Colons are trimmed from the ends only, so "Note:" becomes "Note" and "EIC Error :"
            // becomes "EIC Error " with its trailing space. These are the labels
            // LogNodeInfo.ToString switches on.
            LogNodeInfo? logNodeInfo = new LogNodeInfo(keyStr.Trim(':'));
            logNodeInfo.LineNumber = lineNumber;

            if (!string.IsNullOrEmpty(value))
                logNodeInfo.Values.Add(value);

            // The case labels are exact texts of the trimmed key, colons included where present.
            // Any other text goes to the default branch and gives null.
            switch (keyStr)
            {
                case "PROPERTY CHANGE:":
                    {
                        ParsePropertyChange(line, logNodeInfo);
                        break;
                    }
                case "Note:":
                    {
                        ParseNote(line, logNodeInfo);
                        break;
                    }
                case "MSI_LUA:":
                    {
                        logNodeInfo.Values.Add(line.Trim());
                        break;
                    }
                case "EIC Error:":
                    {
                        StringBuilder errorDescription = new StringBuilder();
                        errorDescription.AppendLine(line.Trim().Trim(':'));

                        // Following lines that start with a space, or that contain the
                        // no-additional-data phrase, belong to this error. Moving lineNumber also
                        // moves the caller's loop index past them.
                        while (lineNumber + 1 < _logLines.Length && (_logLines[lineNumber + 1].StartsWith(" ") || _logLines[lineNumber + 1].Contains("Дополнительные данные отсутствуют")))
                        {
                            lineNumber++;
                            errorDescription.AppendLine(_logLines[lineNumber]);
                        }
                        // The whole multi-line text becomes SubKey. The record goes into
                        // _eicErrors for the EIC section and is also returned, so it is added to
                        // _logs as well.
                        logNodeInfo.SubKey = errorDescription.ToString();
                        _eicErrors.Add(logNodeInfo);
                        break;
                    }
                case "EIC Error :":
                    {
                        StringBuilder errorDescription = new StringBuilder();
                        errorDescription.AppendLine(line.Trim().Trim(':'));

                        while (lineNumber + 1 < _logLines.Length && (_logLines[lineNumber + 1].StartsWith(" ") || _logLines[lineNumber + 1].Contains("Дополнительные данные отсутствуют")))
                        {
                            lineNumber++;
                            errorDescription.AppendLine(_logLines[lineNumber]);
                        }
                        logNodeInfo.SubKey = errorDescription.ToString();
                        _eicErrors.Add(logNodeInfo);
                        break;
                    }
                case "Doing action:":
                    {
                        // Values.Last() is the action name even when a prefix value was stored
                        // first.
                        logNodeInfo.Values.Add(line.Trim());
                        if (!_actions.ContainsKey(logNodeInfo.Values.Last()))
                        {
                            // Only the first start of each action is recorded; a repeated action
                            // keeps its first position. _logs.Count is the index this record will
                            // have, because the caller adds it right after this method returns.
                            _actions.Add(logNodeInfo.Values.Last(), lineNumber);
                        }
                        if (!_actionsInLogs.ContainsKey(logNodeInfo.Values.Last()))
                        {
                            _actionsInLogs.Add(logNodeInfo.Values.Last(), _logs.Count);
                        }
                        break;
                    }
                case "Продукт:":
                    {
                        logNodeInfo.Values.Add(line.Trim());
                        // A record containing "Ошибка " or "Error " is marked critical, but this
                        // does not set _hasCriticalError.
                        if (line.Contains("Ошибка ") || line.Contains("Error "))
                        {
                            logNodeInfo.IsCritical = true;
                        }
                        break;
                    }
                case "Product:": 
                    {
                        logNodeInfo.Values.Add(line.Trim());
                        if (line.Contains("Ошибка ") || line.Contains("Error "))
                        {
                            logNodeInfo.IsCritical = true;
                        }
                        break;
                    }
                case "Описание проблемы:":
                    {
                        logNodeInfo.Values.Add(line.Trim());
                        if (line.Contains("Ошибка ") || line.Contains("Error "))
                        {
                            logNodeInfo.IsCritical = true;
                        }
                        break;
                    }
                case "MainEngineThread":
                    {
                        // The match is the first "0", a minus sign followed by a digit, or four
                        // digits. For " is returning 1603", no alternative matches before '1', and
                        // \d{4} then takes "1603".
                        Regex regExpCode = new Regex(@"0|-\d|\d{4}");

                       string code = regExpCode.Match(line).Value;

                        // A known code puts its description into both the summary field and the
                        // record. An unknown code is stored as found, and _mainEngineThread keeps
                        // its previous value.
                        if (_endCodeDescriptions.ContainsKey(code))
                        {
                            _mainEngineThread = _endCodeDescriptions[code];
                            logNodeInfo.Values.Add(_mainEngineThread);
                        }
                        else
                            logNodeInfo.Values.Add(code);

                        break;
                    }
                case "Завершение действия":
                    {
                        ParseActionEnded(line, logNodeInfo);
                        break;
                    }
                case "Действие закончено":
                    {
                        ParseActionEnded(line, logNodeInfo);
                        break;
                    }
                case "Action ended": //Нелокализованная версия
                    {
                        ParseActionEnded(line, logNodeInfo);
                        break;
                    }
                default:
                    {
                        // Keys without a case give no record.
                        logNodeInfo = null;
                        break;
                    }
            }
            return logNodeInfo;
        }

        /// <summary>
        /// Парсинг записи завершения действия
        /// </summary>
        /// <param name="line">Строка лога (сокращеннная) </param>
        /// <param name="logNodeInfo"> Экземпляр класса LogNodeInfo, который будет использован для хранения структуры записи лога </param>
        private void ParseActionEnded(string line, LogNodeInfo logNodeInfo)
        {
            // Three "dd:" groups match a time such as "12:34:56:". Without a match, Index and
            // Length are 0, so the line is left whole.
            Regex regexDelimiter = new Regex(@"(\d{2}:){3}"); // Выделяем часть лога после даты и времени
            Match matches = regexDelimiter.Match(line);

            line = line.Substring(matches.Index + matches.Length); //отбрасываем дату и время

            // For example, " InstallFiles. Return value 3." splits into " InstallFiles" and
            // "Return value 3.", giving the action name and the text that holds the code. Any
            // other number of parts keeps the whole text as a single value, and SubKey stays
            // empty.
            var values = line.Split(". ");
            if (values.Length == 2)
            {
                int index = -1;
                values[0] = values[0].Trim();
                // Links the end record to the start of the same action, both as a source line and
                // as an index in _logs. It stays -1 if no "Doing action" with this name has been
                // seen yet.
                if (_actions.TryGetValue(values[0], out index))
                {
                    logNodeInfo.DoingActionsLine = index;
                }
                if (_actionsInLogs.TryGetValue(values[0], out index))
                {
                    logNodeInfo.DoingActionsLineInLogs = index;
                }
                logNodeInfo.SubKey = values[0];
                Regex regexNumber = new Regex(@"\d+");
                // The first run of digits in the second part is the return code, for example "3".
                var code = regexNumber.Match(values[1]).Value;

                switch (code)
                {
                    // Only return codes 2 and 3 are checked, and only actions listed in
                    // _criticalActions count as critical.
                    case "2":
                    case "3":
                        {
                            logNodeInfo.IsCritical = ActionIsCritacal(logNodeInfo.SubKey);
                            break;
                        }
                }
                logNodeInfo.Values.Add(code);
            }
            else
                logNodeInfo.Values.Add(line.Trim());
        }

        /// <summary>
        /// Парсинг записи Note
        /// </summary>
        /// <param name="line">Строка лога (сокращеннная) </param>
        /// <param name="logNodeInfo"> Экземпляр класса LogNodeInfo, который будет использован для хранения структуры записи лога </param>
        private void ParseNote(string line, LogNodeInfo logNodeInfo)
        {
            // Fields in a Note look like " 1: ", " 2: " and so on: a whitespace character, one or
            // two digits, a colon and an optional space.
            Regex regexDelimiter = new Regex(@"\s{1}\d{1,2}:\s{0,1}");
            MatchCollection matches = regexDelimiter.Matches(line);
            
            // Without numbered fields, the whole text is stored as a value and SubKey stays empty.
            if (matches.Count == 0)
                logNodeInfo.Values.Add(line.Trim());
            if (matches.Count > 0)
            {
                // The text after the first marker is the code. For " 1: 1314 2: C:\Dir", SubKey is
                // "1314" and Values gets "C:\Dir", which InsertValue places into "[{0}]" of that
                // code's description.
                logNodeInfo.SubKey = GetNoteValue(line, matches, 0);
                if (NoteIsCritical(logNodeInfo))
                {
                    logNodeInfo.IsCritical = true;
                    _hasCriticalError = true;
                }
                if (_codeDescription.ContainsKey(logNodeInfo.SubKey))
                     logNodeInfo.SubKeyDescription = _codeDescription[logNodeInfo.SubKey];
            }
            // Later fields are stored in order, empty ones included, so that positions match the
            // {n} placeholders.
            for (int i = 1; i < matches.Count; i++)
            {
                logNodeInfo.Values.Add(GetNoteValue(line, matches, i));
            }
        }

        /// <summary>
        /// Парсинг записи PROPERTY CHANGE
        /// </summary>
        /// <param name="line">Строка лога (сокращеннная) </param>
        /// <param name="logNodeInfo"> Экземпляр класса LogNodeInfo, который будет использован для хранения структуры записи лога </param>
        private void ParsePropertyChange(string line, LogNodeInfo logNodeInfo)
        {
            line = line.Trim();
            // Expects a '.' after the property part. Text before it becomes SubKey, and the quoted
            // values after it replace Values, including any prefix value. Without a '.', the whole
            // text becomes SubKey and Values are left as they are.
            int index = line.IndexOf(".");
            if (index < 0)
            {
                logNodeInfo.SubKey = line;
                return;
            }
            logNodeInfo.SubKey = line.Substring(0, index);
            line = line.Substring(index + 1).Trim();
            logNodeInfo.Values = GetPropertyValues(line);
        }
        #endregion
        #region Вспомогательные методы

        /// <summary>
        /// Парсит строку PROPERTY CHANGE
        /// </summary>
        /// <param name="line"> Строка для анализа </param>
        /// <returns></returns>
        private List<string> GetPropertyValues(string line)
        {
            List<string> result = new List<string>();
            // Takes every non-empty text between single quotes. For "Its current value is 'a'. Its
            // new value: 'b'." the result is a and b, and '' gives nothing.
            Regex regex = new Regex(@"\'[^\']+\'");
            MatchCollection values = regex.Matches(line);
            foreach (Match match in values)
            {
                result.Add(match.Value.Trim('\''));
            }
            return result;
        }

        /// <summary>
        /// Получает очередное значение для записи note из строки
        /// </summary>
        /// <param name="line"> Строка из исходного файла </param>
        /// <param name="matches"> Колекция вхождений регулярного выражения </param>
        /// <param name="index"> Номер вхождения регулярного выражения </param>
        /// <returns></returns>

        private string GetNoteValue(string line, MatchCollection matches, int index)
        {
            string result = string.Empty;
            // An index outside the matches gives an empty string.
            if (index >= matches.Count || index < 0) return result;
            int startPosition = matches[index].Index + matches[index].Length;
            int lenght = 0;

            // A field runs from the end of its marker to the start of the next marker, or to the
            // end of the line for the last one.
            if (matches.Count > index + 1) lenght = matches[index + 1].Index - startPosition;
            else lenght = line.Length - startPosition;
            result = line.Substring(startPosition, lenght).Trim();
            return result;
        }

        /// <summary>
        /// Обрабатывает входную строку, полученную из JSON файла, заполняет таблицу с кодами ошибок
        /// </summary>
        /// <param name="json"> Содержимое JSON файла </param>
        private void LoadErrorCode(string json)
        {
            var errorsFromJson = JsonSerializer.Deserialize<List<TRRecord>>(json);
            // Finds placeholders made of one digit in brackets, such as "[2]". They are renumbered
            // below into the {n} form that LogNodeInfo.InsertValue fills.
            Regex regex = new Regex(@"\[\d\]");
            foreach (var error in errorsFromJson)
            {
                MatchCollection matches = regex.Matches(error.descr);
                for (int i = 0; i < matches.Count; i++) 
                {
                    // Each match is renumbered by its order of appearance. For example, "[2] and
                    // [3]" becomes "[{0}] and [{1}]". Replace changes every copy of the same
                    // placeholder at once.
                    error.descr = error.descr.Replace(matches[i].Value,$"[{{{i}}}]");
                }

                // The indexer adds new codes and overwrites existing ones, so a later JSON entry
                // wins over an earlier entry with the same code.
                _codeDescription[error.code] = error.descr;
            }
        }

        /// <summary>
        /// Удаляет переводы строки, пробелы и т.д. в начале и конце строк
        /// </summary>
        /// <param name="strings"> Исходный массив </param>
        /// <returns></returns>
        private string[] TrimArray(string[] strings)
        {
            // The array is changed in place, and the same array is returned.
            for (int i = 0; i < strings.Length; i++)
                strings[i] = strings[i].Trim(new char[] { '\r', ' ', '\n' });
            return strings;
        }
    }
        #endregion
}
