/*
 * Renders the console's event journal page as a MudBlazor component tree built in code. The page
 * has a paged table of journal rows and three popover panels: event tracking, log-file settings
 * and a filter. Journal rows come from LogData and the event list from LogEvents, and both are
 * loaded through session.pgEngine at initialization. Applying the filter re-queries with the ids
 * of events marked IsSelected, and saving the tracking panel writes each event's Trace flag back
 * through a database connection. The log-file panel reads two inner target elements of the XML
 * logging configuration at path into NLogSettings entries, lets the user edit them, and writes the
 * values back into the same XML nodes. The tracking and filter panels are made draggable through
 * JavaScript interop, and their last positions are kept in fields so a reopened panel is placed
 * where it was closed.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Microsoft.AspNetCore.Components.Authorization;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Microsoft.JSInterop;
using Welletec.GARVANEX.Common;
using System.Data;
using System.Linq;
using System.Xml;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// Routed at /console/settings/log. Members used unqualified below are not declared in this
    /// class, including session, workSpace, Snackbar, Refresh, RefreshAsync, logger, loggerFactory
    /// and NoConnect. The page depends on session.pgEngine and session.user being usable from
    /// OnInitializedAsync onward.
    /// </summary>
    [Route("/console/settings/log")]
    public class Log : ComponentPlus
    {
       
        /// <summary>
        /// The page calls dragablejs.dragable with a popover id and x, y coordinates when a panel
        /// opens. It calls get_dragable_window_pos with the same id when the panel closes and
        /// indexes the result at 0 and 1, so that function must return at least two numbers.
        /// </summary>
        [Inject] private IJSRuntime js { get; set; } = null!;
        [Inject] private NavigationManager navigator { get; set; } = null!;

        [Inject] private IDialogService DialogService { get; set; } = null!;

        /// <summary>
        /// DefaultConfig closes this menu only when the reference is set; while it is null, that
        /// step is skipped.
        /// </summary>
        private MudMenu? LogSettingsMenu;

        /// <summary>
        /// One event list shared by two panels: the tracking table edits each entry's Trace flag
        /// and the filter table edits IsSelected on the same objects. GetEventsSettings fills the
        /// list at initialization, and SaveEventsSettings writes the Trace flags back.
        /// </summary>
        private LogEvents events = new();

        /// <summary>
        /// Выбранные события для фильтрации
        /// </summary>
        IEnumerable<LogEventModel> SelectedEvents { get; set; } = new List<LogEventModel>();

        /// <summary>
        /// Путь к файлу конфигурации
        /// </summary>
        private string configPath { get; set; } = "NLog.config";

        /// <summary>
        /// Текст конфигурации
        /// </summary>
        private string configText { get; set; } = string.Empty;

        /// <summary>
        /// Структура NODE файла конфигурации
        /// </summary>
        private string configStruct { get; set; } = string.Empty;

        /// <summary>
        /// Source of the main table through log.data. Get is called without a filter at
        /// initialization, and GetLogData calls it again with a comma-separated id list whenever
        /// the filter is applied.
        /// </summary>
        LogData log = new LogData();

        /// <summary>
        /// Переменная для вывода на страницу для тестирования
        /// </summary>
        private string hello { get; set; } = "hello";

        /// <summary>
        /// Путь
        /// </summary>
        private List<BreadcrumbItem> _items = new List<BreadcrumbItem>(){
            new BreadcrumbItem("", href: "#", icon: "i-xl i-home-2"),
            new BreadcrumbItem("Администрирование ЦОК", href: "/console/settings"),
            new BreadcrumbItem("Журнал событий", href: null, disabled: true),
        };

        /// <summary>
        /// Количество строк на странице
        /// </summary>
        private int rowsPerPage { get; set; } = 20;

        /// <summary>
        /// MudTablePager replaces the three placeholders. For example, with 45 rows, 20 per page
        /// and page 2 shown, this renders as "21-40 из 45".
        /// </summary>
        string infoFormat = "{first_item}-{last_item} из {all_items}";

        /// <summary>
        /// Путь к конфигурации
        /// </summary>
        private string NodePath { get; set; } = "";

        /// <summary>
        /// Файл конфигурации
        /// </summary>
        private string path = "";

        /// <summary>
        /// Holds two entries: index 0 for the target named ConsoleFile and index 1 for
        /// ConsoleAccess. Both entries stay null until LoadConfig creates them, and
        /// BuildTargetSettings and SaveConfig dereference them, so LoadConfig must run before
        /// either one.
        /// </summary>
        private NLogSettings[] target = new NLogSettings[2];
        /// <summary>
        /// Editable copy of one log target's attributes. LoadConfig fills it from the XML, the text
        /// fields in BuildTargetSettings change it in memory, and SaveConfig turns it back into
        /// attribute values.
        /// </summary>
        public class NLogSettings
        {
            /// <summary>
            /// After LoadConfig, this holds the directory part of the fileName attribute, with the
            /// file name stripped. If the attribute held a bare ".log" name with no separator, it
            /// keeps that name, and SaveConfig then writes it back unchanged.
            /// </summary>
            public string Path { get; set; } = "";

            public string ArchivePath { get; set; } = "";
            public int MaxArchiveCount { get; set; }
            public int MaxArchiveSize { get; set; }
            /// <summary>
            /// Set to true only when LoadConfig found the inner target element and read its
            /// attributes. While it is false, the panel shows a "not found" placeholder instead of
            /// the inputs.
            /// </summary>
            public bool Valid { get; set; } = false;
        }

        /// <summary>
        /// Показать настройки отслеживания событий
        /// </summary>
        private bool showEventSettings { get; set; } = false;
        /// <summary>
        /// Three states: null means not checked or not checkable, and true or false tell whether
        /// NodePath selected a node in the configuration file.
        /// </summary>
        private bool? NodeValid { get; set; }

        /// <summary>
        /// Показать настройки журнала
        /// </summary>
        private bool showConfigSettings { get; set; } = false;

        /// <summary>
        /// Показать настройки фильтрации
        /// </summary>
        private bool showFilterSettings { get; set; } = false;

        /// <summary>
        /// Перетаскиваемая панель настроек событий
        /// </summary>
        private bool dragableEventJoined { get; set; } = false;
        /// <summary>
        /// Last known x and y of the tracking popover. The first open sets them from the click's
        /// client coordinates, and CloseEventSettings overwrites them with the position read back
        /// from the page.
        /// </summary>
        double[] eventSettingsPos = new double[2];
        double[] filterSettingsPos = new double[2];

        /// <summary>
        /// Перетаскиваемая панель фильтрации
        /// </summary>
        private bool dragableFilterJoined { get; set; } = false;

        /// <summary>
        /// Raw SVG path markup passed as icon content to MudBlazor buttons. The close icon is
        /// reused by all three panel headers, and the save icon by both save buttons.
        /// </summary>
        private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
        private const string SaveIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";

        /// <summary>
        /// Показать настройки отслеживания событий
        /// </summary>
        private async Task ShowEventSettings(MouseEventArgs meArgs)
        {
            // This button toggles the panel, so a second click closes it. Closing through this
            // path skips the position read-back that CloseEventSettings performs.
            showEventSettings = !showEventSettings;
            // The popover with id settingsdia is rendered open before the interop call that
            // receives this id.
            await RefreshAsync();
            if (showEventSettings)
            {
                double x = meArgs.ClientX;
                double y = meArgs.ClientY;

                // The first open anchors the panel at the mouse click. Later opens reuse the
                // stored position, which CloseEventSettings updates each time, so the panel
                // reappears where it was last closed. For example, a first click at (300, 120)
                // stores 300 and 120.
                if (!dragableEventJoined)
                {
                    dragableEventJoined = true;
                    eventSettingsPos[0] = x;
                    eventSettingsPos[1] = y;
                }
                else
                {
                    x = eventSettingsPos[0];
                    y = eventSettingsPos[1];
                }
                // The two trailing zeros are passed through unchanged to the script, and their
                // meaning is set there.
                await js.InvokeVoidAsync("dragablejs.dragable", "settingsdia", x, y, 0, 0);
            }

            Refresh();

        }

        /// <summary>
        /// Закрыть настройки отслеживания событий
        /// </summary>
        private async Task CloseEventSettings()
        {
            // The position is read after the panel is hidden, with a 100 ms pause and a second
            // refresh in between.
            showEventSettings = false;
            await RefreshAsync();
            await Task.Delay(100);
            await RefreshAsync();
            double[] f = await js.InvokeAsync<double[]>("get_dragable_window_pos", "settingsdia");
            // The read-back coordinates are shown only in development and when session.Chummy is
            // set. For example, the values 300 and 120 build the text " 300 120", with each value
            // preceded by a space.
            if (workSpace.IsDevelopment && session.Chummy)
            {
                string s = "";
                foreach (double item in f) s += $" {item}";
                Snackbar.Add(s, Severity.Info);
            }
            // Storing these values is what makes the next ShowEventSettings reopen the panel at
            // the same spot.
            eventSettingsPos[0] = f[0];
            eventSettingsPos[1] = f[1];
            Refresh();
        }
        /// <summary>
        /// Закрыть настройки фильтрации
        /// </summary>
        private async Task CloseFilterSettings()
        {
            // Same read-back as CloseEventSettings but without the delay. ApplyFilter also calls
            // this method, so applying a filter records the panel position too.
            showFilterSettings = false;
            await RefreshAsync();
            double[] f = await js.InvokeAsync<double[]>("get_dragable_window_pos", "filtersettingsdia");
            filterSettingsPos[0] = f[0];
            filterSettingsPos[1] = f[1];
            Refresh();
        }
        /// <summary>
        /// Reloads the file on every toggle, so reopening the panel discards any unsaved edits held
        /// in target.
        /// </summary>
        private void ShowConfigSettings()
        {
            showConfigSettings = !showConfigSettings;
            // LoadConfig also recreates both target entries, which keeps them non-null before
            // BuildTargetSettings renders the inputs.
            LoadConfig();
            Refresh();
        }
        private async Task ShowFilterSettings(MouseEventArgs meArgs)
        {
            // Unlike the tracking panel, the open here waits 100 ms and refreshes twice before the
            // interop call. The closing toggle does not read the panel position back.
            showFilterSettings = !showFilterSettings;
            await RefreshAsync();
            await Task.Delay(100);
            await RefreshAsync();
            if (showFilterSettings)
            {
                double x = meArgs.ClientX;
                double y = meArgs.ClientY;

                // The first open uses the click position, and later opens reuse filterSettingsPos
                // as written by CloseFilterSettings. This follows the same scheme as the tracking
                // panel.
                if (!dragableFilterJoined)
                {
                    dragableFilterJoined = true;
                    filterSettingsPos[0] = x;
                    filterSettingsPos[1] = y;
                }
                else
                {
                    x = filterSettingsPos[0];
                    y = filterSettingsPos[1];
                }
                // InvokeVoidAsyncIgnoreErrors is used here, whereas the tracking panel uses the
                // plain InvokeVoidAsync.
                await js.InvokeVoidAsyncIgnoreErrors("dragablejs.dragable", "filtersettingsdia", x, y, 0, 0);
            }
        }
        /// <summary>
        /// Проверка количества сохраняемых файлов
        /// </summary>
        private bool OnMaxArchiveCount(int val) => val >= 1 && val <= 99;

        /// <summary>
        /// Queries with an id filter only when at least one event is selected; otherwise it reloads
        /// the whole journal. For example, selected ids 3 and 7 build ",3,7", and Substring(1)
        /// passes "3,7".
        /// </summary>
        private void GetLogData()
        {
            // This guard keeps eventIds non-empty before Substring(1), because calling
            // Substring(1) on an empty string would throw.
            if (events.logEvents.Any(ev => ev.IsSelected))
            {
                string eventIds = "";
                events.logEvents.Where(ev => ev.IsSelected).ToList().ForEach(ev =>
                {
                    eventIds += "," + ev.Id.ToString();
                });
                log.Get(session.pgEngine, eventIds.Substring(1));
            }
            else
                log.Get(session.pgEngine);
        }

        /// <summary>
        /// Closing first records the panel position before the journal is reloaded with the current
        /// IsSelected flags.
        /// </summary>
        private async Task ApplyFilter()
        {
            await CloseFilterSettings();
            GetLogData();
            showFilterSettings = false;
            Refresh();
        }

        /// <summary>
        /// The connection is taken before the panel closes. If it fails, NoConnect is called and
        /// the method returns with the panel still open and nothing saved. The using declaration
        /// disposes the connection when the method ends.
        /// </summary>
        private async Task SaveEventTracing()
        {
            using ConnectionResult con = await session.pgEngine.GetConnectionAsync("Log.razor.SaveEventTracing");
            if (!con.IsSuccess)
            {
                NoConnect();
                return;
            }

            // The panel is closed, and its position recorded, before the settings are written.
            await CloseEventSettings();
            // Writes the Trace flags currently held in events, as set by the checkboxes in
            // BuildEventSettings, over the given connection.
            events.SaveEventsSettings(session.pgEngine, con.Connection, false);

            // Raises LOG_EVENT_TRACING_UPDATE with the current username through workSpace after
            // the save.
            workSpace.NotifyPlease(null, new DataEventArgs(INTERNAL_EVENT.LOG_EVENT_TRACING_UPDATE, null, session.Username, false));
            Snackbar.Add("Настройки сохранены", Severity.Info);
            showEventSettings = false;
            Refresh();

        }

        /// <summary>
        /// Evaluates NodePath as an XPath against the file at path and records the outcome in
        /// NodeValid. If the file is missing or has no root element, NodeValid stays null and
        /// Refresh is not called.
        /// </summary>
        private void CheckupNodePath()
        {
            NodeValid = null;
            if (File.Exists(path))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(path);
                if (xml != null && xml.DocumentElement != null)
                {
                    // This local shadows the property of the same name, so the property is
                    // assigned through this.NodeValid on the next line.
                    XmlNode? NodeValid = xml.SelectSingleNode(NodePath);
                    this.NodeValid = NodeValid != null;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Copies the default configuration over the live file at path immediately, then rereads it
        /// with LoadConfig, so the panel shows the defaults. The default file name comes from the
        /// same NamingOptions call that sets path, under wwwroot/default.
        /// </summary>
        private async Task<bool> DefaultConfig()
        {
            string defPath = Path.Combine("wwwroot", "default", NamingOptions.GetNLogConfigFileName("", "", null));
            if (File.Exists(defPath))
            {
                configText = File.ReadAllText(defPath);
                // The write happens here, before any Save in the panel, so the file on disk
                // already holds the defaults once this returns true.
                File.WriteAllText(path, configText);
                LoadConfig();
                Snackbar.Add("Загружены настройки лог-файлов по умолчанию. Для их применения необходимо сохранить их и перезапустить консоль.", Severity.Info);
                if (LogSettingsMenu != null) await LogSettingsMenu.CloseMenuAsync();
                Refresh();
                return true;
            }
            else
            {
                // If the default file is missing, nothing is written, the message appears at the
                // top center, and false is returned.
                Snackbar.AddPosition("Не найден файл конфигурации по умолчанию", Severity.Error, positionClass: Defaults.Classes.Position.TopCenter);
                Refresh();
                return false;
            }
        }

        /// <summary>
        /// Resets all state, then rebuilds it from the file: the raw text for the contents tab,
        /// both target entries, and an indented node dump for the structure tab. If the file is
        /// missing, both entries stay non-null but have Valid false.
        /// </summary>
        private void LoadConfig()
        {
            configText = "";
            configStruct = "";
            // New instances here mean that a target missing from the file keeps Valid false and
            // empty paths, and no values carry over from an earlier load.
            target[0] = new NLogSettings();
            target[1] = new NLogSettings();


            if (File.Exists(path))
            {
                string Nodes = "";

                XmlDocument xml = new XmlDocument();
                xml.Load(path);
                // The file is read a second time as raw text, so the contents tab shows it exactly
                // as stored, including formatting and comments.
                configText = File.ReadAllText(path);
                if (xml != null && xml.DocumentElement != null)
                {
                    XmlNode?[] targets = new XmlNode?[2];
                    // Only direct children of the root are searched, and the first element named
                    // targets is used.
                    XmlNode? Node = xml.DocumentElement.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("targets"));
                    if (Node != null)
                    {
                        // This finds the first target child whose name attribute equals
                        // ConsoleFile, with a case-sensitive match, and then the first target
                        // element nested inside it. The nested element's attributes are the ones
                        // edited. If either element is missing, targets[0] stays null.
                        targets[0] = Node.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target") && (n.Attributes?.Cast<XmlAttribute>().ToList().Any(a => a.Name == "name" && a.Value == "ConsoleFile") ?? false))?.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target"));
                        targets[1] = Node.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target") && (n.Attributes?.Cast<XmlAttribute>().ToList().Any(a => a.Name == "name" && a.Value == "ConsoleAccess") ?? false))?.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target"));
                    }
                    char[] slash = ['/', '\\'];
                    for (int i = 0; i < 2; i++)
                    {
                        if (targets[i] != null)
                        {
                            var attributes = targets[i]?.Attributes?.Cast<XmlAttribute>();
                            if (attributes != null)
                            {
                                // This strips the file name so that only the directory is edited.
                                // For example, "C:\Logs\Console_${shortdate}.log" becomes
                                // "C:\Logs", and "logs/a.log" becomes "logs". A value without a
                                // separator, or one that does not end in ".log", is kept whole.
                                target[i].Path = attributes.ToList().Find(a => a.Name.Equals("fileName"))?.Value ?? "";
                                target[i].ArchivePath = attributes.ToList().Find(a => a.Name.Equals("archiveFileName"))?.Value ?? "";
                                if (target[i].Path.EndsWith(".log"))
                                {
                                    int index = target[i].Path.LastIndexOfAny(slash);
                                    if (index >= 0) target[i].Path = target[i].Path.Substring(0, index);
                                }
                                if (target[i].ArchivePath.EndsWith(".log"))
                                {
                                    int index = target[i].ArchivePath.LastIndexOfAny(slash);
                                    if (index >= 0) target[i].ArchivePath = target[i].ArchivePath.Substring(0, index);
                                }

                                // If the attribute is missing, s is "99" and the count becomes 99.
                                // A numeric value such as "10" gives 10. A non-numeric value makes
                                // TryParse fail and sets v to 0. The attribute name is matched
                                // ignoring case.
                                int v = 99;
                                string s = attributes.ToList().Find(a => a.Name.Equals("maxArchiveFiles", StringComparison.InvariantCultureIgnoreCase))?.Value ?? v.ToString();
                                int.TryParse(s, out v);
                                target[i].MaxArchiveCount = v;
                                target[i].Valid = true;

                            }
                        }
                    }
                    // Every direct child of the root is listed with one leading space, and
                    // RelativeNodeTree indents its attributes and descendants below it.
                    foreach (XmlNode n in xml.DocumentElement.ChildNodes)
                    {
                        Nodes += $"\n NODE [{n.Name}]";
                        RelativeNodeTree(n, "    ", ref Nodes);
                    }
                }
                configStruct = Nodes;
            }
            else
            {
                // The error is shown to the user and also logged, and configText and configStruct
                // stay empty.
                Snackbar.Add("Не найден файл " + path, Severity.Error);
                CommonData.LogErrorPlus("Log.razor.LoadConfig: Не найден файл " + path);
            }
            Refresh();
        }

        /// <summary>
        /// Reloads the file from disk, finds the same two inner target elements as LoadConfig, and
        /// writes the edited values into them. Missing attributes are created, and the whole
        /// document is then saved over the file. It returns true only after a successful write.
        /// target must already hold both entries from LoadConfig, because it is indexed without a
        /// null check.
        /// </summary>
        private async Task<bool> SaveConfig()
        {
            if (File.Exists(path))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(path);
                if (xml != null && xml.DocumentElement != null)
                {
                    // The lookup matches LoadConfig's by name, so targets[i] pairs with target[i].
                    // If a section is absent in the file, it is skipped even if target holds
                    // values.
                    XmlNode?[] targets = new XmlNode?[2];
                    XmlNode? Node = xml.DocumentElement.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("targets"));
                    if (Node != null)
                    {
                        targets[0] = Node.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target") && (n.Attributes?.Cast<XmlAttribute>().ToList().Any(a => a.Name == "name" && a.Value == "ConsoleFile") ?? false))?.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target"));
                        targets[1] = Node.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target") && (n.Attributes?.Cast<XmlAttribute>().ToList().Any(a => a.Name == "name" && a.Value == "ConsoleAccess") ?? false))?.ChildNodes.Cast<XmlNode>().ToList().Find(n => n.Name.Equals("target"));
                    }

                    char[] slash = ['/', '\\'];
                    for (int i = 0; i < 2; i++)
                    {
                        if (targets[i] != null)
                        {
                            var attributes = targets[i]?.Attributes?.Cast<XmlAttribute>();
                            if (attributes != null)
                            {
                                // The separator defaults to the platform's, and is replaced by the
                                // first separator found in the edited path. For example, "D:/logs"
                                // on Windows uses "/", while "logs" keeps the default "\".
                                string usedSlash = workSpace.IsUnix ? "/" : "\\";
                                int index = target[i].Path.IndexOfAny(slash);
                                if (index >= 0) usedSlash = target[i].Path.Substring(index, 1);
                                string filePath;
                                XmlAttribute? attr = attributes.ToList().Find(a => a.Name.Equals("fileName"));
                                string fileName = "Console_${shortdate}.log";
                                // The stored file name is kept when the attribute already names a
                                // ".log" file. For example, "C:\Old\Access_${shortdate}.log"
                                // yields "Access_${shortdate}.log". A value with no separator
                                // gives LastIndexOfAny -1, so Substring(0) keeps the whole value.
                                if (attr != null && attr.Value.EndsWith(".log")) fileName = attr.Value.Substring(attr.Value.LastIndexOfAny(slash) + 1);
                                // A value that already ends in ".log" is written unchanged.
                                // Otherwise it is treated as a directory and the file name stored
                                // in the node is appended; a separator is added only if the value
                                // does not already end with one. Example, with no stored name:
                                // "C:\Logs" becomes "C:\Logs\Console_${shortdate}.log", and
                                // "C:\Logs\" gets no second backslash.
                                if (target[i].Path.EndsWith(".log")) filePath = target[i].Path;
                                else filePath = target[i].Path + (target[i].Path.EndsWith(usedSlash) ? "" : usedSlash) + fileName;
                                // The existing attribute is updated in place. Otherwise a new
                                // fileName attribute is created on this document and appended to
                                // the inner target element.
                                if (attr != null) {
                                    attr.Value = filePath;
                                }
                                else {
                                    attr = xml.CreateAttribute("fileName");
                                    attr.Value = filePath;
                                    targets[i]?.Attributes?.Append(attr);
                                }

                                // The separator is re-chosen from ArchivePath. If ArchivePath
                                // contains none, the value chosen for Path is kept.
                                index = target[i].ArchivePath.IndexOfAny(slash);
                                if (index >= 0) usedSlash = target[i].ArchivePath.Substring(index, 1);
                                attr = attributes.ToList().Find(a => a.Name.Equals("archiveFileName"));
                                fileName = "Console_${shortdate}.{##}.log";
                                // The archive file name is taken from an existing ".log" attribute
                                // in the same way as for fileName.
                                if (attr != null && attr.Value.EndsWith(".log")) fileName = attr.Value.Substring(attr.Value.LastIndexOfAny(slash) + 1);
                                // Archive names carry NLog's {##} archive-number placeholder after
                                // the date. Example, with no stored name: "C:\Arch" becomes
                                // "C:\Arch\Console_${shortdate}.{##}.log".
                                if (target[i].ArchivePath.EndsWith(".log")) filePath = target[i].ArchivePath;
                                else filePath = target[i].ArchivePath + (target[i].ArchivePath.EndsWith(usedSlash) ? "" : usedSlash) + fileName;
                                if (attr != null)
                                {
                                    attr.Value = filePath;
                                }
                                else
                                {
                                    attr = xml.CreateAttribute("archiveFileName");
                                    attr.Value = filePath;
                                    targets[i]?.Attributes?.Append(attr);
                                }


                                // The count is written as decimal text. For example,
                                // MaxArchiveCount 30 produces maxArchiveFiles="30". The name is
                                // matched exactly here.
                                attr = attributes.ToList().Find(a => a.Name.Equals("maxArchiveFiles"));
                                if (attr != null)
                                {
                                    attr.Value = target[i].MaxArchiveCount.ToString();
                                }
                                else
                                {
                                    attr = xml.CreateAttribute("maxArchiveFiles");
                                    attr.Value = target[i].MaxArchiveCount.ToString();
                                    targets[i]?.Attributes?.Append(attr);
                                }
                            }
                        }
                    }

                    // FileMode.Create truncates an existing file before the document is written,
                    // so the file is replaced in full. FileShare.ReadWrite lets other handles open
                    // the file for reading or writing while it is held.
                    FileInfo fileInfo = new FileInfo(path);
                    try
                    {
                        using FileStream fs = fileInfo.Open(FileMode.Create, System.IO.FileAccess.ReadWrite, FileShare.ReadWrite);
                        using StreamWriter sw = new StreamWriter(fs);
                        xml.Save(sw);
                    }
                    catch (Exception err)
                    {
                        // If the write fails, only the log receives the message. The method
                        // returns false before showConfigSettings is reset and before Refresh is
                        // called, so the panel stays open with the edits intact.
                        CommonData.LogErrorPlus("Не удается сохранить настройки лог-файлов: " + err.Message);
                        return false;
                    }

                    // On success the panel closes. The bool result is discarded by the Save
                    // button's Func<Task> wrapper.
                    Snackbar.Add("Настройки лог-файлов сохранены. Для их применения необходимо перезапустить консоль.", Severity.Info);
                    showConfigSettings = false;

                    Refresh();
                    return true;

                }
            }
            else
            {
                Snackbar.Add("Не найден файл " + path, Severity.Error);
                CommonData.LogErrorPlus("Log.razor.SaveConfig: Не найден файл " + path);
            }
            // This point is reached when the file is missing or has no root element, and the panel
            // closes with false returned.
            showConfigSettings = false;

            Refresh();
            return false;
        }

        /// <summary>
        /// Appends one line per attribute and child node at the given indent, recursing with three
        /// more spaces for each level. For example, a targets node holding a target with name="a"
        /// gives "\n NODE [targets]\n    NODE [target]\n       ATTR [name] = a". Text and comment
        /// nodes appear under their XmlNode names, such as #text.
        /// </summary>
        private void RelativeNodeTree(XmlNode Node, string space, ref string text)
        {
            if (Node.Attributes != null)
            {
                foreach (XmlAttribute a in Node.Attributes.Cast<XmlAttribute>())
                {
                    text += $"\n{space}ATTR [{a.Name}] = {a.Value}";
                }
            }
            foreach (XmlNode n in Node.ChildNodes.Cast<XmlNode>())
            {
                text += $"\n{space}NODE [{n.Name}]";
                RelativeNodeTree(n, space + "   ", ref text);
            }
        }

        /// <summary>
        /// The config path is fixed here before anything reads it. The event list and the
        /// unfiltered journal are loaded synchronously before the base initialization runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            logger = loggerFactory?.CreateLogger<Log>();
            // This is the same NamingOptions call with the same arguments that DefaultConfig uses
            // for the default file's name.
            path = NamingOptions.GetNLogConfigFileName("", "", null);

            events.GetEventsSettings(session.pgEngine);
            log.Get(session.pgEngine);
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Разметка страницы
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Builds the page in code. Each builder call carries a literal sequence number that
            // Blazor uses to match frames between renders, so the numbers must stay fixed
            // literals, and a new element needs its own number.
            builder.OpenComponent<PageTitle>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(t => t.AddContent(2, "ЦОК - Журнал событий")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n");
            // The .pager class defined here is applied to the table pager through its Class
            // parameter.
            builder.AddMarkupContent(4, "<style>\n    /* Кнопки табов во всю ширину*/\n    .mud-tabs-toolbar-content {\n    width: 100%;\n    border-bottom: 0.063rem solid #e0e0e0;\n    }\n\n    .mud-tabs-toolbar-content .mud-tabs-toolbar-wrapper.mud-tabs-centered {\n    width: 100%;\n    }\n\n    /*  .mud-tooltip-root.mud-tooltip-inline {\n    width: 100%;\n    }*/\n\n    .mud-tab.mud-tab-active {\n    height: 100%;\n    }\n\n    .mud-tab-slider.mud-tab-slider-horizontal {\n    height: 3px;\n    }\n\n    .mud-tab-slider {\n    background: var(--mud-palette-info);\n    }\n\n    .mud-tab.mud-tab-active {\n    color: var(--mud-palette-dark);\n    background: var(--mud-palette-info-hover);\n    }\n\n    .mud-tab.mud-tab-active:hover {\n    background-color: var(--mud-palette-info-hover);\n    }\n\n    .pager {}\n    .pager .mud-icon-button {\n    padding: 0px;\n    }\n</style>\n\n");
            builder.OpenComponent<MudContainer>(5);
            builder.AddComponentParameter(6, "Class", "px-0");
            builder.AddComponentParameter(7, "MaxWidth", MaxWidth.False);
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudGrid>(9);
                container.AddComponentParameter(10, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(11);
                    grid.AddComponentParameter(12, "xs", 12);
                    grid.AddComponentParameter(13, "Class", "align-self-start");
                    // The grid has two full-width rows: breadcrumbs from BuildBreadcrumbs, then
                    // the toolbar and table from BuildContent.
                    grid.AddComponentParameter(14, "ChildContent", (RenderFragment)BuildBreadcrumbs);
                    grid.CloseComponent();
                    grid.OpenComponent<MudItem>(15);
                    grid.AddComponentParameter(16, "xs", 12);
                    grid.AddComponentParameter(17, "Class", "align-self-start");
                    grid.AddComponentParameter(18, "ChildContent", (RenderFragment)BuildContent);
                    grid.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Passes _items as IReadOnlyList to MudBreadcrumbs; the last item is disabled and has no
        /// link.
        /// </summary>
        private void BuildBreadcrumbs(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudItem>(3);
                stack.AddComponentParameter(4, "xs", 12);
                stack.AddComponentParameter(5, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudBreadcrumbs>(6);
                    item.AddComponentParameter(7, "Class", "py-0");
                    item.AddComponentParameter(8, "Items", (IReadOnlyList<BreadcrumbItem>)_items);
                    item.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Stacks the toolbar from BuildToolbar above the journal table from BuildLogTable inside
        /// one paper element.
        /// </summary>
        private void BuildContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Style", "width:fit-content;min-width:80%; overflow:hidden;");
            builder.AddComponentParameter(2, "Class", "align-self-start");
            builder.AddComponentParameter(3, "Height", "100%");
            builder.AddComponentParameter(4, "Elevation", 0);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudItem>(6);
                paper.AddComponentParameter(7, "xs", 12);
                paper.AddComponentParameter(8, "Class", "align-self-start");
                paper.AddComponentParameter(9, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(10);
                    item.AddComponentParameter(11, "Row", true);
                    item.AddComponentParameter(12, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudItem>(13);
                        stack.AddComponentParameter(14, "xs", 12);
                        stack.AddComponentParameter(15, "Class", "align-self-start pa-7");
                        stack.AddComponentParameter(16, "ChildContent", (RenderFragment)(toolbarItem =>
                        {
                            toolbarItem.OpenComponent<MudStack>(17);
                            toolbarItem.AddComponentParameter(18, "Row", true);
                            toolbarItem.AddComponentParameter(19, "Style", "gap:4px !important;");
                            toolbarItem.AddComponentParameter(20, "Class", "d-flex flex-wrap");
                            toolbarItem.AddComponentParameter(21, "ChildContent", (RenderFragment)BuildToolbar);
                            toolbarItem.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                paper.CloseComponent();
                paper.AddMarkupContent(22, "\n\n                ");
                paper.OpenComponent<MudItem>(23);
                paper.AddComponentParameter(24, "lg", 12);
                paper.AddComponentParameter(25, "Class", "align-self-start");
                paper.AddComponentParameter(26, "ChildContent", (RenderFragment)BuildLogTable);
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three buttons, each followed by its popover. Each popover's Open parameter is
        /// bound to a show flag, so the handlers control visibility by changing that flag and
        /// refreshing.
        /// </summary>
        private void BuildToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudFab>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowEventSettings));
            builder.AddComponentParameter(2, "Color", Color.Default);
            builder.AddComponentParameter(3, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19.07 4.93l-1.41 1.41C19.1 7.79 20 9.79 20 12c0 4.42-3.58 8-8 8s-8-3.58-8-8c0-4.08 3.05-7.44 7-7.93v2.02C8.16 6.57 6 9.03 6 12c0 3.31 2.69 6 6 6s6-2.69 6-6c0-1.66-.67-3.16-1.76-4.24l-1.41 1.41C15.55 9.9 16 10.9 16 12c0 2.21-1.79 4-4 4s-4-1.79-4-4c0-1.86 1.28-3.41 3-3.86v2.14c-.6.35-1 .98-1 1.72 0 1.1.9 2 2 2s2-.9 2-2c0-.74-.4-1.38-1-1.72V2h-1C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10c0-2.76-1.12-5.26-2.93-7.07z\"/>");
            // Tracking settings can be opened only when session.user.Ruler is true.
            builder.AddComponentParameter(4, "Disabled", !session.user.Ruler);
            builder.AddComponentParameter(5, "DropShadow", false);
            builder.AddComponentParameter(6, "Style", "text-transform:none;");
            builder.AddComponentParameter(7, "Label", "Настройки отслеживания");
            builder.AddComponentParameter(8, "Size", Size.Small);
            builder.CloseComponent();

            builder.OpenComponent<MudPopover>(9);
            builder.AddComponentParameter(10, "Open", showEventSettings);
            builder.AddComponentParameter(11, "AnchorOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(12, "TransformOrigin", Origin.BottomLeft);
            // This id must match the "settingsdia" string passed to the drag and position interop
            // calls.
            builder.AddComponentParameter(13, "id", "settingsdia");
            builder.AddComponentParameter(14, "Style", "cursor:move;border-radius: 1.875rem;background-color:#BBDEFB;");
            builder.AddComponentParameter(15, "OverflowBehavior", OverflowBehavior.FlipNever);
            builder.AddComponentParameter(16, "Class", "pa-0");
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)BuildEventSettings);
            builder.CloseComponent();

            // The log-file button is rendered only when not on Unix and session.Chummy is set. Its
            // popover below is added either way and opens only through showConfigSettings.
            if (!workSpace.IsUnix && session.Chummy)
            {
                builder.OpenComponent<MudFab>(18);
                builder.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowConfigSettings));
                builder.AddComponentParameter(20, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m1.1-2H3.9c-.5 0-.9.4-.9.9v16.2c0 .4.4.9.9.9h16.2c.4 0 .9-.5.9-.9V3.9c0-.5-.5-.9-.9-.9zM11 7h6v2h-6V7zm0 4h6v2h-6v-2zm0 4h6v2h-6zM7 7h2v2H7zm0 4h2v2H7zm0 4h2v2H7z\"/>");
                builder.AddComponentParameter(21, "DropShadow", false);
                builder.AddComponentParameter(22, "Style", "text-transform:none;");
                builder.AddComponentParameter(23, "Label", "Настройки Log-файлов");
                builder.AddComponentParameter(24, "Size", Size.Small);
                builder.CloseComponent();
            }

            builder.OpenComponent<MudPopover>(25);
            builder.AddComponentParameter(26, "Open", showConfigSettings);
            builder.AddComponentParameter(27, "AnchorOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(28, "TransformOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(29, "ChildContent", (RenderFragment)BuildConfigSettings);
            builder.CloseComponent();

            builder.AddMarkupContent(30, "\n\n                                ");
            builder.OpenComponent<MudFab>(31);
            builder.AddComponentParameter(32, "Color", Color.Default);
            builder.AddComponentParameter(33, "StartIcon", "<g><path d=\"M0,0h24 M24,24H0\" fill=\"none\"/><path d=\"M4.25,5.61C6.27,8.2,10,13,10,13v6c0,0.55,0.45,1,1,1h2c0.55,0,1-0.45,1-1v-6c0,0,3.72-4.8,5.74-7.39 C20.25,4.95,19.78,4,18.95,4H5.04C4.21,4,3.74,4.95,4.25,5.61z\"/><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g>");
            builder.AddComponentParameter(34, "Style", "text-transform:none;");
            builder.AddComponentParameter(35, "DropShadow", false);
            // The filter button has no Disabled parameter, so it is available to every user.
            builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowFilterSettings));
            builder.AddComponentParameter(37, "Label", "Фильтр");
            builder.AddComponentParameter(38, "Size", Size.Small);
            builder.CloseComponent();

            builder.AddMarkupContent(39, "\n\n                                ");
            builder.OpenComponent<MudPopover>(40);
            builder.AddComponentParameter(41, "Open", showFilterSettings);
            // This id must match "filtersettingsdia" in ShowFilterSettings and
            // CloseFilterSettings.
            builder.AddComponentParameter(42, "id", "filtersettingsdia");
            builder.AddComponentParameter(43, "Style", "cursor:move;border-radius: 1.875rem;background-color:#BBDEFB;");
            builder.AddComponentParameter(44, "Class", "pa-0");
            builder.AddComponentParameter(45, "AnchorOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(46, "TransformOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(47, "ChildContent", (RenderFragment)BuildFilterSettings);
            builder.CloseComponent();
        }

        /// <summary>
        /// Панель настроек отслеживания событий
        /// </summary>
        private void BuildEventSettings(RenderTreeBuilder builder)
        {
            // Builds the tracking panel: a header with a close button, a table of events with a
            // Trace checkbox per row, and a save button. Checkbox changes stay in memory until
            // SaveEventTracing writes them.
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Outlined", true);
            builder.AddComponentParameter(2, "Style", "cursor:auto;border-radius: 25px;");
            builder.AddComponentParameter(3, "Class", "ma-3");
            builder.AddComponentParameter(4, "Elevation", 25);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudItem>(6);
                paper.AddComponentParameter(7, "id", "eventSettingsItem");
                paper.AddComponentParameter(8, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(9);
                    item.AddComponentParameter(10, "Row", false);
                    item.AddComponentParameter(11, "id", "eventSettingsStack");
                    item.AddComponentParameter(12, "ChildContent", (RenderFragment)(stack =>
                    {
                        stack.OpenComponent<MudStack>(13);
                        stack.AddComponentParameter(14, "Row", true);
                        stack.AddComponentParameter(15, "ChildContent", (RenderFragment)(header =>
                        {
                            header.OpenComponent<MudItem>(16);
                            header.AddComponentParameter(17, "xs", 10);
                            header.AddComponentParameter(18, "Class", "d-flex align-self-center justify-content-start ml-3");
                            header.AddComponentParameter(19, "id", "captionItem");
                            header.AddComponentParameter(20, "ChildContent", (RenderFragment)(caption =>
                            {
                                caption.OpenComponent<MudText>(21);
                                caption.AddComponentParameter(22, "Typo", Typo.h6);
                                caption.AddComponentParameter(23, "id", "caption");
                                caption.AddComponentParameter(24, "ChildContent", (RenderFragment)(t => t.AddContent(25, "Настройки отслеживания")));
                                caption.CloseComponent();
                            }));
                            header.CloseComponent();
                            header.OpenComponent<MudItem>(26);
                            header.AddComponentParameter(27, "xs", 2);
                            header.AddComponentParameter(28, "Class", "d-flex align-self-center justify-content-end");
                            header.AddComponentParameter(29, "ChildContent", (RenderFragment)(close =>
                            {
                                close.OpenComponent<MudIconButton>(30);
                                close.AddComponentParameter(31, "Icon", CloseIcon);
                                close.AddComponentParameter(32, "Color", Color.Default);
                                close.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseEventSettings));
                                close.CloseComponent();
                            }));
                            header.CloseComponent();
                        }));
                        stack.CloseComponent();

                        stack.OpenComponent<MudTable<LogEventModel>>(34);
                        stack.AddComponentParameter(35, "Items", (IEnumerable<LogEventModel>)events.logEvents);
                        stack.AddComponentParameter(36, "id", "eventsSettingsTable");
                        stack.AddComponentParameter(37, "Dense", true);
                        stack.AddComponentParameter(38, "Hover", true);
                        stack.AddComponentParameter(39, "Bordered", true);
                        stack.AddComponentParameter(40, "Striped", false);
                        stack.AddComponentParameter(41, "FixedHeader", true);
                        stack.AddComponentParameter(42, "Height", "300px");
                        stack.AddComponentParameter(43, "Style", "width:500px;");
                        stack.AddComponentParameter(44, "Breakpoint", Breakpoint.None);
                        stack.AddComponentParameter(45, "Elevation", 1);
                        stack.AddComponentParameter(46, "HeaderContent", (RenderFragment)(head =>
                        {
                            head.OpenComponent<MudTh>(47);
                            head.AddComponentParameter(48, "Class", "clm-row-small");
                            head.AddComponentParameter(49, "ChildContent", (RenderFragment)(t => t.AddContent(50, "ID события")));
                            head.CloseComponent();
                            head.OpenComponent<MudTh>(51);
                            head.AddComponentParameter(52, "Class", "clm-row-small");
                            head.AddComponentParameter(53, "ChildContent", (RenderFragment)(t => t.AddContent(54, "Событие")));
                            head.CloseComponent();
                            head.OpenComponent<MudTh>(55);
                            head.AddComponentParameter(56, "Class", "clm-row-small");
                            head.AddComponentParameter(57, "ChildContent", (RenderFragment)(t => t.AddContent(58, "Отслеживать")));
                            head.CloseComponent();
                        }));
                        stack.AddComponentParameter(59, "RowTemplate", (RenderFragment<LogEventModel>)(context => row =>
                        {
                            row.OpenComponent<MudTd>(60);
                            row.AddComponentParameter(61, "ChildContent", (RenderFragment)(t => t.AddContent(62, context.Id)));
                            row.CloseComponent();
                            row.OpenComponent<MudTd>(63);
                            row.AddComponentParameter(64, "ChildContent", (RenderFragment)(t => t.AddContent(65, context.Desc)));
                            row.CloseComponent();
                            row.OpenComponent<MudTd>(66);
                            row.AddComponentParameter(67, "ChildContent", (RenderFragment)(cell =>
                            {
                                cell.OpenComponent<MudCheckBox<bool>>(68);
                                cell.AddComponentParameter(69, "Dense", true);
                                cell.AddComponentParameter(70, "Value", context.Trace);
                                // This changes only the in-memory Trace flag. Closing the panel
                                // without saving leaves the flag changed locally but not stored.
                                cell.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool e) =>
                                {
                                    context.Trace = e;
                                    Refresh();
                                }));
                                // Events with Id 10 or lower cannot be edited, nor can any event
                                // for read-only users. For example, Id 10 is disabled and Id 11 is
                                // editable unless ReaderOnly is set.
                                cell.AddComponentParameter(72, "Disabled", context.Id <= 10 || session.user.ReaderOnly);
                                cell.CloseComponent();
                            }));
                            row.CloseComponent();
                        }));
                        stack.CloseComponent();

                        stack.OpenComponent<MudItem>(73);
                        stack.AddComponentParameter(74, "xs", 12);
                        stack.AddComponentParameter(75, "Class", "d-flex align-center justify-content-center mb-3");
                        stack.AddComponentParameter(76, "ChildContent", (RenderFragment)(buttons =>
                        {
                            buttons.OpenComponent<MudButton>(77);
                            buttons.AddComponentParameter(78, "Variant", Variant.Filled);
                            buttons.AddComponentParameter(79, "Color", Color.Info);
                            buttons.AddComponentParameter(80, "StartIcon", SaveIcon);
                            // The save button is disabled for read-only users, matching the
                            // per-row checkbox rule.
                            buttons.AddComponentParameter(81, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveEventTracing));
                            buttons.AddComponentParameter(82, "Style", "text-transform:none;");
                            buttons.AddComponentParameter(83, "Disabled", session.user.ReaderOnly);
                            buttons.AddComponentParameter(84, "ChildContent", (RenderFragment)(t => t.AddContent(85, "Сохранить")));
                            buttons.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Панель настроек log-файлов
        /// </summary>
        private void BuildConfigSettings(RenderTreeBuilder builder)
        {
            // Builds the log-file panel with a parameters tab holding two target sections and two
            // buttons, a raw file contents tab, and a structure tab shown only in development.
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Outlined", true);
            builder.AddComponentParameter(2, "Style", "width:700px;");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(4);
                paper.AddComponentParameter(5, "Row", false);
                paper.AddComponentParameter(6, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudStack>(7);
                    stack.AddComponentParameter(8, "Row", true);
                    stack.AddComponentParameter(9, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudItem>(10);
                        header.AddComponentParameter(11, "xs", 10);
                        header.AddComponentParameter(12, "Class", "d-flex align-self-center justify-content-start pa-2");
                        header.AddComponentParameter(13, "ChildContent", (RenderFragment)(caption =>
                        {
                            caption.OpenComponent<MudText>(14);
                            caption.AddComponentParameter(15, "Typo", Typo.h6);
                            caption.AddComponentParameter(16, "ChildContent", (RenderFragment)(t => t.AddContent(17, "Настройки Log-файлов")));
                            caption.CloseComponent();
                        }));
                        header.CloseComponent();
                        header.OpenComponent<MudItem>(18);
                        header.AddComponentParameter(19, "xs", 2);
                        header.AddComponentParameter(20, "Class", "d-flex align-self-center justify-content-end pa-2");
                        header.AddComponentParameter(21, "ChildContent", (RenderFragment)(close =>
                        {
                            close.OpenComponent<MudIconButton>(22);
                            close.AddComponentParameter(23, "Icon", CloseIcon);
                            close.AddComponentParameter(24, "Color", Color.Default);
                            // The close icon only hides the panel. The edits stay in target until
                            // the next ShowConfigSettings reloads the file and replaces them.
                            close.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                            {
                                showConfigSettings = false;
                                Refresh();
                            }));
                            close.CloseComponent();
                        }));
                        header.CloseComponent();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudTabs>(26);
                    stack.AddComponentParameter(27, "Elevation", 1);
                    stack.AddComponentParameter(28, "Rounded", true);
                    stack.AddComponentParameter(29, "ApplyEffectsToContainer", true);
                    stack.AddComponentParameter(30, "PanelClass", "pa-4");
                    stack.AddComponentParameter(31, "Color", Color.Default);
                    stack.AddComponentParameter(32, "ChildContent", (RenderFragment)(tabs =>
                    {
                        tabs.OpenComponent<MudTabPanel>(33);
                        tabs.AddComponentParameter(34, "Text", "Параметры");
                        tabs.AddComponentParameter(35, "Style", "text-transform:none");
                        tabs.AddComponentParameter(36, "ChildContent", (RenderFragment)(panel =>
                        {
                            panel.OpenComponent<MudItem>(37);
                            panel.AddComponentParameter(38, "Style", "width:100%;");
                            panel.AddComponentParameter(39, "ChildContent", (RenderFragment)(item =>
                            {
                                item.OpenComponent<MudStack>(40);
                                item.AddComponentParameter(41, "Row", false);
                                item.AddComponentParameter(42, "Class", "pb-7");
                                // Index 0 is the ConsoleFile target and index 1 is ConsoleAccess,
                                // matching the order in which LoadConfig and SaveConfig fill
                                // targets.
                                item.AddComponentParameter(43, "ChildContent", (RenderFragment)(section =>
                                    BuildTargetSettings(section, 0, "Log-файл ошибок и предупреждений",
                                        "Путь к log-файлу ошибок и предупреждений", "Путь к архиву log-файлов ошибок и предупреждений")));
                                item.CloseComponent();

                                item.OpenComponent<MudStack>(44);
                                item.AddComponentParameter(45, "Row", false);
                                item.AddComponentParameter(46, "ChildContent", (RenderFragment)(section =>
                                    BuildTargetSettings(section, 1, "Log-файл подключений",
                                        "Путь к log-файлу подключений", "Путь к архиву log-файлов подключений")));
                                item.CloseComponent();

                                item.OpenComponent<MudStack>(47);
                                item.AddComponentParameter(48, "Row", true);
                                item.AddComponentParameter(49, "Class", "mt-3 mb-1 align-center justify-content-center");
                                item.AddComponentParameter(50, "ChildContent", (RenderFragment)(buttons =>
                                {
                                    buttons.OpenComponent<MudButton>(51);
                                    buttons.AddComponentParameter(52, "Variant", Variant.Filled);
                                    buttons.AddComponentParameter(53, "Color", Color.Default);
                                    buttons.AddComponentParameter(54, "Style", "text-transform:none;");
                                    // DefaultConfig returns Task<bool>, and wrapping it as
                                    // Func<Task> lets EventCallback.Factory accept it; the bool is
                                    // ignored.
                                    buttons.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => DefaultConfig())));
                                    buttons.AddComponentParameter(56, "ChildContent", (RenderFragment)(t => t.AddContent(57, "По умолчанию")));
                                    buttons.CloseComponent();

                                    buttons.OpenComponent<MudButton>(58);
                                    buttons.AddComponentParameter(59, "Variant", Variant.Filled);
                                    buttons.AddComponentParameter(60, "Color", Color.Info);
                                    buttons.AddComponentParameter(61, "StartIcon", SaveIcon);
                                    buttons.AddComponentParameter(62, "Style", "text-transform:none;");
                                    buttons.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => SaveConfig())));
                                    buttons.AddComponentParameter(64, "ChildContent", (RenderFragment)(t => t.AddContent(65, "Сохранить")));
                                    buttons.CloseComponent();
                                }));
                                item.CloseComponent();
                            }));
                            panel.CloseComponent();
                        }));
                        tabs.CloseComponent();

                        tabs.OpenComponent<MudTabPanel>(66);
                        tabs.AddComponentParameter(67, "Text", "Содержимое файла");
                        tabs.AddComponentParameter(68, "Style", "text-transform:none");
                        // Shows configText as of the last LoadConfig, so edits made in the
                        // parameters tab appear here only after Save and a reopen.
                        tabs.AddComponentParameter(69, "ChildContent", (RenderFragment)(panel => BuildFileText(panel, configText)));
                        tabs.CloseComponent();

                        if (workSpace.IsDevelopment)
                        {
                            tabs.OpenComponent<MudTabPanel>(70);
                            tabs.AddComponentParameter(71, "Text", "Структура файла");
                            tabs.AddComponentParameter(72, "Style", "text-transform:none");
                            tabs.AddComponentParameter(73, "ChildContent", (RenderFragment)(panel => BuildFileText(panel, configStruct)));
                            tabs.CloseComponent();
                        }
                    }));
                    stack.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Параметры одного log-файла
        /// </summary>
        private void BuildTargetSettings(RenderTreeBuilder builder, int index, string caption, string pathLabel, string archiveLabel)
        {
            // Renders one target section for target[index], either as a "not found" placeholder or
            // as three inputs. The lambdas capture index, so each input writes straight into its
            // own entry without a refresh.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Color", Color.Info);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(t => t.AddContent(3, caption)));
            builder.CloseComponent();
            // Valid is false when LoadConfig did not find this section, and then no inputs are
            // offered for it.
            if (!target[index].Valid)
            {
                builder.OpenComponent<MudPaper>(4);
                builder.AddComponentParameter(5, "Elevation", 5);
                builder.AddComponentParameter(6, "Style", "min-height:200px;");
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudText>(8);
                    paper.AddComponentParameter(9, "Color", Color.Error);
                    paper.AddComponentParameter(10, "ChildContent", (RenderFragment)(t => t.AddContent(11, "Раздел не найден")));
                    paper.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudTextField<string>>(12);
                builder.AddComponentParameter(13, "Label", pathLabel);
                builder.AddComponentParameter(14, "Value", target[index].Path);
                builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => target[index].Path = value));
                builder.CloseComponent();

                builder.OpenComponent<MudTextField<string>>(16);
                builder.AddComponentParameter(17, "Label", archiveLabel);
                builder.AddComponentParameter(18, "Value", target[index].ArchivePath);
                builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => target[index].ArchivePath = value));
                builder.CloseComponent();

                builder.OpenComponent<MudTextField<int>>(20);
                builder.AddComponentParameter(21, "InputType", InputType.Number);
                // The count must be between 1 and 99 inclusive: 1 and 99 pass, while 0 and 100
                // fail.
                builder.AddComponentParameter(22, "Validation", new Func<int, bool>(OnMaxArchiveCount));
                builder.AddComponentParameter(23, "Label", "Макс. кол-во файлов в архиве");
                builder.AddComponentParameter(24, "Value", target[index].MaxArchiveCount);
                builder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => target[index].MaxArchiveCount = value));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Текст файла только для чтения
        /// </summary>
        private void BuildFileText(RenderTreeBuilder builder, string text)
        {
            // Read-only multi-line view with 25 lines, used for both the raw contents tab and the
            // structure tab.
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddComponentParameter(1, "Value", text);
            builder.AddComponentParameter(2, "Style", "width:100%");
            builder.AddComponentParameter(3, "Lines", 25);
            builder.AddComponentParameter(4, "Variant", Variant.Outlined);
            builder.AddComponentParameter(5, "ReadOnly", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Панель фильтрации
        /// </summary>
        private void BuildFilterSettings(RenderTreeBuilder builder)
        {
            // Builds the filter panel: a header with a close button, a table of the same events
            // with an IsSelected checkbox, and an apply button. Ticking a box only marks the
            // event; the journal is re-queried when ApplyFilter runs.
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Outlined", true);
            builder.AddComponentParameter(2, "Style", "cursor:auto;border-radius: 25px;");
            builder.AddComponentParameter(3, "Class", "ma-3");
            builder.AddComponentParameter(4, "Elevation", 25);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudStack>(6);
                paper.AddComponentParameter(7, "Row", false);
                paper.AddComponentParameter(8, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudStack>(9);
                    stack.AddComponentParameter(10, "Row", true);
                    stack.AddComponentParameter(11, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudItem>(12);
                        header.AddComponentParameter(13, "xs", 10);
                        header.AddComponentParameter(14, "Class", "d-flex align-self-center justify-content-start ml-3");
                        header.AddComponentParameter(15, "ChildContent", (RenderFragment)(caption =>
                        {
                            caption.OpenComponent<MudText>(16);
                            caption.AddComponentParameter(17, "Typo", Typo.h6);
                            caption.AddComponentParameter(18, "ChildContent", (RenderFragment)(t => t.AddContent(19, "Фильтр")));
                            caption.CloseComponent();
                        }));
                        header.CloseComponent();
                        header.OpenComponent<MudItem>(20);
                        header.AddComponentParameter(21, "xs", 2);
                        header.AddComponentParameter(22, "Class", "d-flex align-self-center justify-content-end");
                        header.AddComponentParameter(23, "ChildContent", (RenderFragment)(close =>
                        {
                            close.OpenComponent<MudIconButton>(24);
                            close.AddComponentParameter(25, "Icon", CloseIcon);
                            close.AddComponentParameter(26, "Color", Color.Default);
                            close.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseFilterSettings));
                            close.CloseComponent();
                        }));
                        header.CloseComponent();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MudItem>(28);
                    stack.AddComponentParameter(29, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudStack>(30);
                        item.AddComponentParameter(31, "Row", false);
                        item.AddComponentParameter(32, "Style", "cursor:auto;");
                        item.AddComponentParameter(33, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenComponent<MudTable<LogEventModel>>(34);
                            // Uses the same events.logEvents objects as the tracking table, but
                            // binds a different flag, so filtering does not affect tracking.
                            content.AddComponentParameter(35, "Items", (IEnumerable<LogEventModel>)events.logEvents);
                            content.AddComponentParameter(36, "Dense", true);
                            content.AddComponentParameter(37, "Hover", true);
                            content.AddComponentParameter(38, "Bordered", true);
                            content.AddComponentParameter(39, "Striped", false);
                            content.AddComponentParameter(40, "FixedHeader", true);
                            content.AddComponentParameter(41, "Height", "300px");
                            content.AddComponentParameter(42, "Style", "width:100%;");
                            content.AddComponentParameter(43, "Breakpoint", Breakpoint.None);
                            content.AddComponentParameter(44, "Elevation", 1);
                            content.AddComponentParameter(45, "HeaderContent", (RenderFragment)(head =>
                            {
                                head.OpenComponent<MudTh>(46);
                                head.AddComponentParameter(47, "Class", "clm-row-small");
                                head.AddComponentParameter(48, "ChildContent", (RenderFragment)(t => t.AddContent(49, "Выбор")));
                                head.CloseComponent();
                                head.OpenComponent<MudTh>(50);
                                head.AddComponentParameter(51, "Class", "clm-row-small");
                                head.AddComponentParameter(52, "ChildContent", (RenderFragment)(t => t.AddContent(53, "Событие")));
                                head.CloseComponent();
                            }));
                            content.AddComponentParameter(54, "RowTemplate", (RenderFragment<LogEventModel>)(context => row =>
                            {
                                row.OpenComponent<MudTd>(55);
                                row.AddComponentParameter(56, "ChildContent", (RenderFragment)(cell =>
                                {
                                    cell.OpenComponent<MudCheckBox<bool>>(57);
                                    cell.AddComponentParameter(58, "Dense", true);
                                    cell.AddComponentParameter(59, "Value", context.IsSelected);
                                    // Selection changes are kept between openings. Closing without
                                    // Apply leaves the table showing the previous query.
                                    cell.AddComponentParameter(60, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool e) =>
                                    {
                                        context.IsSelected = e;
                                        Refresh();
                                    }));
                                    cell.CloseComponent();
                                }));
                                row.CloseComponent();
                                row.OpenComponent<MudTd>(61);
                                row.AddComponentParameter(62, "ChildContent", (RenderFragment)(t => t.AddContent(63, context.Desc)));
                                row.CloseComponent();
                            }));
                            content.CloseComponent();

                            content.OpenComponent<MudItem>(64);
                            content.AddComponentParameter(65, "xs", 12);
                            content.AddComponentParameter(66, "Class", "d-flex align-center justify-content-center mt-1 mb-3");
                            content.AddComponentParameter(67, "ChildContent", (RenderFragment)(buttons =>
                            {
                                buttons.OpenComponent<MudButton>(68);
                                buttons.AddComponentParameter(69, "Variant", Variant.Filled);
                                buttons.AddComponentParameter(70, "Color", Color.Info);
                                buttons.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyFilter));
                                buttons.AddComponentParameter(72, "Style", "text-transform:none;");
                                buttons.AddComponentParameter(73, "ChildContent", (RenderFragment)(t => t.AddContent(74, "Применить")));
                                buttons.CloseComponent();
                            }));
                            content.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Таблица журнала событий
        /// </summary>
        private void BuildLogTable(RenderTreeBuilder builder)
        {
            // Builds the paged journal table over log.data with five columns. rowsPerPage is bound
            // both ways, so a page size chosen in the pager survives re-renders.
            builder.OpenComponent<MudTable<LogDataModel>>(0);
            builder.AddComponentParameter(1, "Items", (IEnumerable<LogDataModel>)log.data);
            builder.AddComponentParameter(2, "RowsPerPage", rowsPerPage);
            builder.AddComponentParameter(3, "RowsPerPageChanged", EventCallback.Factory.Create<int>(this, (int e) =>
            {
                rowsPerPage = e;
                Refresh();
            }));
            builder.AddComponentParameter(4, "Dense", true);
            builder.AddComponentParameter(5, "Hover", false);
            builder.AddComponentParameter(6, "Bordered", true);
            builder.AddComponentParameter(7, "Striped", false);
            builder.AddComponentParameter(8, "FixedHeader", true);
            builder.AddComponentParameter(9, "Height", "calc(60vh + 50px)");
            builder.AddComponentParameter(10, "Style", "overflow-x: auto;");
            builder.AddComponentParameter(11, "Elevation", 0);
            builder.AddComponentParameter(12, "Breakpoint", Breakpoint.None);
            // The column widths add up to 100 percent: 10 + 8 + 45 + 22 + 15.
            builder.AddComponentParameter(13, "ColGroup", (RenderFragment)(cols =>
                cols.AddMarkupContent(14, "<col style=\"width: 10%\">\n                            <col style=\"width: 8%\">\n                            <col style=\"width: 45%\">\n                            <col style=\"width: 22%\">\n                            <col style=\"width: 15%\">")));
            builder.AddComponentParameter(15, "HeaderContent", (RenderFragment)(head =>
            {
                head.OpenComponent<MudTh>(16);
                head.AddComponentParameter(17, "ChildContent", (RenderFragment)(t => t.AddContent(18, "Дата/Время")));
                head.CloseComponent();
                head.OpenComponent<MudTh>(19);
                head.AddComponentParameter(20, "ChildContent", (RenderFragment)(t => t.AddContent(21, "Событие")));
                head.CloseComponent();
                head.OpenComponent<MudTh>(22);
                head.AddComponentParameter(23, "ChildContent", (RenderFragment)(t => t.AddContent(24, "Описание ")));
                head.CloseComponent();
                head.OpenComponent<MudTh>(25);
                head.AddComponentParameter(26, "ChildContent", (RenderFragment)(t => t.AddContent(27, "Параметры ")));
                head.CloseComponent();
                head.OpenComponent<MudTh>(28);
                head.AddComponentParameter(29, "ChildContent", (RenderFragment)(t => t.AddContent(30, "Пользователь")));
                head.CloseComponent();
            }));
            builder.AddComponentParameter(31, "RowTemplate", (RenderFragment<LogDataModel>)(context => row =>
            {
                row.OpenComponent<MudTd>(32);
                row.AddComponentParameter(33, "Style", "white-space:nowrap;");
                // A null LogDate gives null content and an empty cell; otherwise the date and
                // 24-hour time are shown to the minute.
                row.AddComponentParameter(34, "ChildContent", (RenderFragment)(t => t.AddContent(35, context.LogDate?.ToString("yyyy-MM-dd HH:mm"))));
                row.CloseComponent();
                row.OpenComponent<MudTd>(36);
                row.AddComponentParameter(37, "ChildContent", (RenderFragment)(t => t.AddContent(38, context.EventName)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(39);
                row.AddComponentParameter(40, "ChildContent", (RenderFragment)(t => t.AddContent(41, context.LogText)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(42);
                row.AddComponentParameter(43, "ChildContent", (RenderFragment)(t => t.AddContent(44, context.EventData)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(45);
                row.AddComponentParameter(46, "ChildContent", (RenderFragment)(t => t.AddContent(47, context.Username)));
                row.CloseComponent();
            }));
            builder.AddComponentParameter(48, "PagerContent", (RenderFragment)(pager =>
            {
                pager.OpenComponent<MudTablePager>(49);
                // The starting rowsPerPage of 20 is the first of these options.
                pager.AddComponentParameter(50, "PageSizeOptions", new int[] { 20, 30, 40, 50, 60 });
                pager.AddComponentParameter(51, "RowsPerPageString", "Строк");
                pager.AddComponentParameter(52, "Class", "pr-3 pager");
                pager.AddComponentParameter(53, "InfoFormat", infoFormat);
                pager.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }


}
