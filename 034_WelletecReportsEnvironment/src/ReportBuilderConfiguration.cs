using Welletec.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Welletec.Reports.Environment
{
    /// <summary>
    /// Представляет конфигурацию сборщика отчетов.
    /// </summary>
    public class ReportBuilderConfiguration : ConfigurationBase
    {
        #region ReplacementObjects

        /// <summary>
        /// Получает или устанавливает значение, указывающее, выводить или нет список замещаемых объектов.
        /// </summary>
        public bool PrintReplacementObjects
        {
            // Each accessor passes its own property name through CallerMemberName, so the
            // attribute registered under nameof(PrintReplacementObjects) in the constructor must
            // exist or the indexer lookup fails.
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает разделитель для замещаемого объекта.
        /// </summary>
        public string MainReplacementObjectSeparator
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает префикс для замещаемого объекта.
        /// </summary>
        public string ReplacementObjectPrefix
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает разделитель родственных объектов для замещения.
        /// </summary>
        public string ReplacementObjectsSeparator
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает префикс родственных объектов для замещения.
        /// </summary>
        public string RelatedReplacementObjectsPrefix
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        #endregion

        /// <summary>
        /// Создает объект <see cref="ReportBuilderConfiguration"/> из строки JSON.
        /// </summary>
        /// <param name="json">Строка, содержащая данные об объекте в формате JSON.</param>
        /// <exception cref="ArgumentException">Строка <paramref name="json"/> null или пустая строка.</exception>
        /// <returns>Новый объект <see cref="ReportBuilderConfiguration"/>.</returns>
        public static ReportBuilderConfiguration FromJson(string json)
        {
            // Empty input is rejected here rather than handed to ConvertFromJson, so a blank file
            // never yields a configuration that silently holds only the defaults.
            if (string.IsNullOrEmpty(json))
                throw new ArgumentException("Value cannot be null or empty.", nameof(json));

            // The constructor registers every attribute with its default first, so keys absent
            // from the JSON keep those defaults after conversion.
            ReportBuilderConfiguration config = new();
            config.ConvertFromJson(json);
            // The state is reset only after conversion succeeds, because assigning attribute
            // values during parsing marks the object as edited.
            config.SetState(StatefulElementState.NotEdited); // обработка файла завершена успешно, можно перевести состояние в NotEdited

            return config;
        }

        /// <summary>
        /// Возвращает строку, содержащую данные об объекте в формате JSON 
        /// </summary>
        /// <returns>Строка, содержащая данные об объекте в формате JSON.</returns>
        public string ToJson() => ConvertToJson();

        /// <summary>
        /// Инициализирует новый объект <see cref="ReportBuilderConfiguration"/>.
        /// </summary>
        public ReportBuilderConfiguration() : base()
        {
            // Subscribing before any scripts are added means every script that arrives later gets
            // the duplicate-name check attached.
            Scripts.CollectionChanged += OnScriptsCollectionChanged;
            Version = new VersionInfo(11, 0, 0, 0);

            // The builder calls these by name with these signatures; each starts with an empty body.
            AddSystemScript("BeforeBuild", "void", string.Empty);
            AddSystemScript("AfterBuild", "void", string.Empty);
            AddSystemScript("BeforeBuildDocument", "bool", "BeforeBuildDocumentEventArgs args");
            AddSystemScript("AfterBuildDocument", "bool", "DocumentBuilderEventArgs args");
            AddSystemScript("BuildCanceled", "void", string.Empty);
            AddSystemScript("RebuildProcessableTree", "ProcessableObjectTree", "ProcessableObjectTree tree");
            
            #region Attributes
            // Every property below reads and writes the attribute keyed by its own name, so adding
            // a property requires a matching registration here, or its getter and setter fail.
            Attributes.Add(nameof(SortTools), AttributeValueType.Boolean).Value = false;
            Attributes.Add(nameof(ObjectOutputFormat), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(Enterprise), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(EnterpriseCode), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(DseFilter), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(OperationsFilter), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(ToolsFilter), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(ReportsFilter), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(ChangeBlockRowStructure), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(ToolsSortOrder), AttributeValueType.String).Value = string.Empty;
            // This is the only boolean that defaults to true; all the other flags start false.
            Attributes.Add(nameof(MinimizeReprintedPages), AttributeValueType.Boolean).Value = true;
            // replacement objects section
            Attributes.Add(nameof(PrintReplacementObjects), AttributeValueType.Boolean).Value = false;
            Attributes.Add(nameof(MainReplacementObjectSeparator), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(ReplacementObjectPrefix), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(ReplacementObjectsSeparator), AttributeValueType.String).Value = string.Empty;
            Attributes.Add(nameof(RelatedReplacementObjectsPrefix), AttributeValueType.String).Value = string.Empty;
            #endregion
        }

        /// <summary>
        /// Получает значение, указывающее необходимо выполнять или нет сортировку инструментов в документе.
        /// </summary>
        public bool SortTools
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает формат вывода данных в объекты.
        /// </summary>
        public string ObjectOutputFormat
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает название предприятия.
        /// </summary>
        public string Enterprise
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает код предприятия.
        /// </summary>
        public string EnterpriseCode
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает фильтр.
        /// </summary>
        public string DseFilter
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает фильтр.
        /// </summary>
        public string OperationsFilter
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает фильтр.
        /// </summary>
        public string ToolsFilter
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает фильтр.
        /// </summary>
        public string ReportsFilter
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает структуру блоков изменений, записи в журнале.
        /// </summary>
        public string ChangeBlockRowStructure
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает или устанавливает значение, определяющее необходимость минимизации количества страниц при перепечатке существующего документа.
        /// </summary>
        public bool MinimizeReprintedPages
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Получает порядок сортировки в перечне средств технологического оснащения.
        /// </summary>
        public IReadOnlyList<KeyValuePair<string, IReadOnlyList<string>>> ToolsSortOrder
        {
            get
            {
                // The value is stored as plain text in the form "key:a,b;key2:c", so it is parsed
                // on every read and the caller receives a new list each time.
                string jsonString = GetValue<string>();
                List<KeyValuePair<string, IReadOnlyList<string>>> list = [];
                if (string.IsNullOrEmpty(jsonString))
                    return list;
                // Empty segments are dropped, so a trailing or doubled ';' adds nothing.
                // "a:x,y;b:z" gives a → [x, y] and b → [z].
                foreach (string item in jsonString.Split(';', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // A segment without ':' has no linelist[1] and throws. Any extra ':' after the
                    // first is ignored, because only the first two parts are read.
                    string[] linelist = item.Split(':');
                    list.Add(new KeyValuePair<string, IReadOnlyList<string>>(linelist[0], linelist[1].Split(',').ToList()));
                }
                return list;
            }
            set
            {
                // Keys and values are joined without escaping, so a ';', ':' or ',' inside an item
                // would be split apart differently on the next read.
                string jsonString = string.Join(";", value.Select(item => item.Key + ":" + string.Join(",", item.Value)));
                SetValue(jsonString);
            }
        }

        /// <summary>
        /// Получает функцию скрипта, которая будет выполнена перед сборкой документа
        /// . Функция должна объявляться как <c>public static bool BeforeBuild</c>.
        /// </summary>
        public ScriptFunction BeforeBuildScript => Scripts["BeforeBuild"];

        /// <summary>
        /// Получает функцию скрипта, которая будет выполнена после сборки документа
        /// . Функция должна объявляться как <c>public static bool AfterBuild</c>.
        /// </summary>
        public ScriptFunction AfterBuildScript => Scripts["AfterBuild"];

        /// <summary>
        /// Получает функцию скрипта, которая будет выполнена перед обработкой документа
        /// . Функция должна объявляться как <c>public static bool BeforeBuildDocument</c>.
        /// </summary>
        public ScriptFunction BeforeBuildDocumentScript => Scripts["BeforeBuildDocument"];

        /// <summary>
        /// Получает функцию скрипта, которая будет выполнена после обработки документа
        /// . Функция должна объявляться как <c>public static bool AfterBuildDocument</c>.
        /// </summary>
        public ScriptFunction AfterBuildDocumentScript => Scripts["AfterBuildDocument"];

        /// <summary>
        /// Получает функцию скрипта, которая будет выполнена при отмене сборки документа.
        /// Функция должна объявляться как <c>public static void BuildCanceled</c>.
        /// </summary>
        public ScriptFunction BuildCanceledScript => Scripts["BuildCanceled"];

        /// <summary>
        /// Получает функцию скрипта, которая будет выполнена при пересборке строк процессной части для каждого найденного процесса.
        /// Функция должна объявляться как <c>public</c> или <c>internal static void RebuildProcessableTree</c>.
        /// </summary>
        public ScriptFunction RebuildProcessableTreeScript => Scripts["RebuildProcessableTree"];

        /// <summary>
        /// Открывает существующий файл, содержащий описание объекта <see cref="ReportBuilderConfiguration"/> в формате JSON.
        /// </summary>
        /// <param name="filePath">Имя файла для загрузки.</param>
        /// <exception cref="ArgumentNullException">Не указано имя файла к открытию.</exception>
        /// <exception cref="FileNotFoundException">Файла, который необходимо открыть, не существует.</exception>
        /// <returns><see cref="ReportBuilderConfiguration"/>.</returns>
        public static ReportBuilderConfiguration Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException(nameof(filePath));
            if (!File.Exists(filePath))
                throw new FileNotFoundException(string.Format(Welletec.Resources.File_NotFound, filePath));

            // Like FromJson, Load resets the state to NotEdited once the conversion succeeds.
            ReportBuilderConfiguration config = new ReportBuilderConfiguration();
            string jsonString = File.ReadAllText(filePath);
            config.ConvertFromJson(jsonString);
            config.SetState(StatefulElementState.NotEdited);
            return config;
        }

        /// <summary>
        /// Сохраняет объект <see cref="ReportBuilderConfiguration"/> в указанный файл в формате JSON.
        /// Если файл существует, он будет перезаписан.
        /// </summary>
        /// <param name="filePath">Имя файла для сохранения объекта. Если существует, то файл будет перезаписан.</param>
        /// <exception cref="ArgumentNullException">Не указано имя файла для сохранения.</exception>
        public void Save(string filePath)
        {
            // Only null is rejected here; an empty path is passed on to File.WriteAllText.
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));

            string jsonString = ConvertToJson();
            File.WriteAllText(filePath, jsonString);
        }

        /// <summary>
        /// Вызывается, когда значение <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> изменяется для <see cref="StatefulElement.State"/>.
        /// </summary>
        protected override void OnStateChangedOverride()
        {
            // The base handler runs before the scripts are updated, so the configuration's own
            // state is already settled when the child scripts are reset.
            base.OnStateChangedOverride();
            if (State == StatefulElementState.NotEdited)
            {
                // Marking the configuration NotEdited also clears the edited flag on every script,
                // so a saved or freshly loaded file does not report stale script changes.
                foreach (ScriptFunction script in Scripts)
                {
                    script.SetState(StatefulElementState.NotEdited);
                }
            }
        }

        /// <summary>
        /// Обработчик выполняется при изменении коллекции скриптов.
        /// </summary>
        /// <param name="sender">Источник события <see cref="ProtectedObservableCollection{T}.CollectionChanged"/>.</param>
        /// <param name="e">Объект <see cref="NotifyCollectionChangedEventArgs"/>, содержащий данные события.</param>
        private void OnScriptsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only Add and Remove are handled; Reset and Replace leave the handler
                    // subscriptions unchanged.
                    foreach (ScriptFunction item in e.NewItems.OfType<ScriptFunction>())
                    {
                        item.ValidateScriptFunctionName += OnValidateScriptFunctionName;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ScriptFunction item in e.OldItems.OfType<ScriptFunction>())
                    {
                        item.ValidateScriptFunctionName -= OnValidateScriptFunctionName;
                    }
                    break;
            }
        }

        /// <summary>
        /// Обработчик выполняется для проверки корректности имени функции.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Объект <see cref="ScriptFunctionNameValidateEventArgs"/>, содержащий данные события.</param>
        private void OnValidateScriptFunctionName(object? sender, ScriptFunctionNameValidateEventArgs e)
        {
            // A rename is rejected when any script already has the new name; this check runs for
            // every script in the collection.
            if (Scripts.Contains(e.NewName))
            {
                e.IsValid = false;
                e.ErrorMessage = string.Format(Resources.FunctionWithNameAlreadyExists, e.NewName);
            }
        }

        private void AddSystemScript(string name, string returnType, string arguments)
        {
            var script = Scripts.Add(name);
            script.ReturnType = returnType;
            script.Arguments = arguments;
            script.IsSystem = true;
        }

        private T? GetValue<T>([CallerMemberName] string attributeName = "")
        {
            // The cast assumes the stored value matches T; a value of another type throws
            // InvalidCastException.
            return (T?)Attributes[attributeName].Value;
        }

        private void SetValue<T>(T? value, [CallerMemberName] string attributeName = "")
        {
            Attributes[attributeName].Value = value;
        }
    }
}
