/*
 * Holds one set of computer search criteria, restores it from saved key/value text or JSON, turns
 * the selected criteria into SQL condition fragments and runs the search through the PostgreSQL
 * engine. Both Load overloads build a fresh SearchOSParams, subscribe every entry's SelectorNotify
 * to OnSelectedChanged and refresh the value lists from the database. Only then is the saved data
 * applied, so saved values can match the loaded list items. PrepareSearchConditions produces the
 * fragments that Search passes to pgEngine.SearchOS, and it collects the returned ids into
 * Results. GetCriteria and UpdateCriteria build the readable summary that SearchInfo and ShortInfo
 * show.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data;

/// <summary>
/// Keeps the criteria (SearchParams), the SQL fragments built from them (SearchConditions) and the
/// last search outcome (Results, ResultsText, ResultsCount) together for one page.
/// </summary>
public class SearchOSModel
{
    #region События
    /// <summary>
    /// Raised with a null sender by ClearConditions, and with the original sender when any
    /// criterion's SelectorNotify is relayed through OnSelectedChanged.
    /// </summary>
    public event EventHandler ConditionsUpdatedNotify;
    #endregion

    #region Свойства

    /// <summary>
    /// Engine used to refresh the value lists (constructor, UpdateFromDB, Load) and to run the
    /// query in Search.
    /// </summary>
    private ConsolePGSQLEngine pgEngine;

    /// <summary>
    /// Информация для отображения вверху страницы
    /// </summary>
    public string SearchInfo
    {
        // Aggregate throws on an empty sequence, so the empty case must return the fixed message
        // first; otherwise the lines are joined with "\n".
        get
        {
            if (this.ResultsText.Count == 0)
                return "Критерии не заданы";
            else
                return this.ResultsText.Aggregate((i, j) => i + "\n" + j);
        }
    }
    public bool joinConditionsAND { get; set; }
    /// <summary>
    /// This initial instance is replaced in the constructor and in each Load, and the event
    /// subscriptions are made on the replacing instance.
    /// </summary>
    public SearchOSParams SearchParams { get; set; } = new();
    /// <summary>
    /// SQL WHERE fragments, one per selected criterion; recomputed by Load and Search and
    /// serialized by SerializeSearch.
    /// </summary>
    public List<string> SearchConditions { get; set; } = new();

    /// <summary>
    /// Сериализуемые параметры - для отдачи в Local Storage
    /// </summary>
    private Dictionary<string, string> SerializableParams = new Dictionary<string, string>();

    // Результаты
    public HashSet<int> Results { get; set; }
    /// <summary>
    /// Set only by Search, as "Найдено: N".
    /// </summary>
    public string ResultsCount { get; set; }
    /// <summary>
    /// UpdateCriteria clears it and writes the header and criteria lines, and Search then appends
    /// the count line. Calling UpdateCriteria before Search therefore gives the criteria followed
    /// by the count.
    /// </summary>
    public List<string> ResultsText = new();

    /// <summary>
    /// Compact newline-separated summary written through GetCriteria's out parameter; reset to
    /// empty by ClearConditions.
    /// </summary>
    public string ShortInfo = string.Empty;

    #endregion

    /// <summary>
    /// Конструктор
    /// </summary>
    public SearchOSModel(ConsolePGSQLEngine pgEngine, ILoggerFactory loggerFactory, bool noUpdateFromDB = false)
    {
        // With noUpdateFromDB set, the value lists are left as SearchOSParams creates them, and
        // nothing is read from the database.
        this.pgEngine = pgEngine;

        // Параметры поиска
        SearchParams = new();

        // Подписка на обновления выбранных условий
        foreach (var c in SearchParams.Data)
            c.Value.SelectorNotify += OnSelectedChanged;

        // Загрузка параметров поиска из БД
        if (!noUpdateFromDB)
            SearchParams.UpdateFromDB(pgEngine);
    }
    /// <summary>
    /// Deselects every criterion and gives each one a new empty SelectedValues list. It leaves
    /// Text, ListText, ResultsText and SearchConditions unchanged, and then raises
    /// ConditionsUpdatedNotify once.
    /// </summary>
    public void ClearConditions()
    {
        //Сброс всех выставленных условий
        foreach (var c in SearchParams.Data)
        {
            c.Value.IsSelected = false;
            c.Value.SelectedValue = null;
            // An empty list rather than null matters: ParseValue adds through SelectedValues?.Add,
            // so a null list would silently drop loaded values.
            c.Value.SelectedValues = new();
        }
        ShortInfo = string.Empty;
        ConditionsUpdatedNotify?.Invoke(null, EventArgs.Empty);
    }
    /// <summary>
    /// Обновить параметры поиска
    /// </summary>
    public async Task UpdateFromDB()
    {
        // Загрузка параметров поиска из БД
        SearchParams.UpdateFromDB(pgEngine);
    }
    /// <summary>
    /// Получить сериализуемые параметры
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> GetSerializableParams()
    {
        // Only selected entries are included, keyed by the key's ToString and valued by the
        // entry's own ToString.
        return SearchParams.Data.Where(p => p.Value.IsSelected == true)
          .ToDictionary(item => item.Key.ToString(), item => item.Value.ToString());
    }
    /// <summary>
    /// Same projection as GetSerializableParams, but applied to the given Params and written as a
    /// JSON object of strings. Any serializer exception yields an empty string.
    /// </summary>
    public string Serialize(SearchOSParams Params)
    {
        try
        {
            string json = System.Text.Json.JsonSerializer.Serialize(Params.Data.Where(p => p.Value.IsSelected == true)
              .ToDictionary(item => item.Key.ToString(), item => item.Value.ToString()),
             CommonSerializeOptions.Get());
            return json;
        }
        catch
        {
            return String.Empty;
        }
    }
    public string SerializeSearch()
    {
        try
        {
            // Serializes the already built SQL fragments, not the criteria; an exception yields an
            // empty string.
            return System.Text.Json.JsonSerializer.Serialize(this.SearchConditions, CommonSerializeOptions.Get());
        }
        catch
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// For each trimmed piece, it looks up an item whose StringView matches ignoring case. If none
    /// exists, it appends a new ParamValue that gets the current item count for both numeric
    /// arguments. Either way the item is added to SelectedValues and becomes SelectedValue, so
    /// SelectedValue ends as the last piece. Example: pieces "Linux" and " windows" against 3 items
    /// that include "Windows": "Linux" is appended as ParamValue("Linux",3,3), and " windows"
    /// matches "Windows". Returns true whenever vList has at least one piece; a repeated piece adds
    /// the same item twice.
    /// </summary>
    private static bool ParseValue(List<string> vList, SelectedData Source, SelectedData element)
    {
        bool Result = false;
        foreach (var s in vList)
        {
            // Поиск или добавление значения
            var el = Source.Items.Where(l => l.StringView.Equals(s.Trim(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            // Adding unknown values lets a saved selection survive even when the refreshed list
            // from the database no longer contains that value.
            if (el == null)
            {
                var l = Source.Items.Count;
                var item = new ParamValue(s.Trim(), l, l);
                Source.Items.Add(item);

                // If SelectedValues is null, the value is not recorded in the list, but
                // SelectedValue is still set.
                element.SelectedValues?.Add(item);
                element.SelectedValue = item;
                Result = true;
            }
            else
            {
                element.SelectedValues?.Add(el);
                element.SelectedValue = el;
                Result = true;
            }
        }
        return Result;
    }
    /// <summary>
    /// Rebuilds SearchParams from scratch, resubscribes, refreshes the lists and applies the
    /// dictionary. It then recomputes SearchConditions, so the fragments always match the loaded
    /// criteria.
    /// </summary>
    public void Load(Dictionary<string, string> osParams)
    {
        SearchParams = new();
        foreach (var c in SearchParams.Data)
            c.Value.SelectorNotify += OnSelectedChanged;
        // Must run before the dictionary is applied, because ParseValue matches the saved text
        // against the items loaded here.
        SearchParams.UpdateFromDB(pgEngine);
        Load(osParams, SearchParams);
        SearchConditions = PrepareSearchConditions(SearchParams);
    }
    /// <summary>
    /// Same sequence as Load(Dictionary), starting from JSON. When json is null or empty, the
    /// criteria are reset but SearchConditions keeps its previous value.
    /// </summary>
    public void Load(string json)
    {
        SearchParams = new();
        foreach (var c in SearchParams.Data)
            c.Value.SelectorNotify += OnSelectedChanged;
        SearchParams.UpdateFromDB(pgEngine);
        if (!String.IsNullOrEmpty(json))
        {
            // Deserialize returns an empty dictionary rather than null, so unreadable JSON ends up
            // applying nothing.
            var d = Deserialize(json);
            if (d != null)
            {
                Load(d, SearchParams);
                SearchConditions = PrepareSearchConditions(SearchParams);
            }
        }
    }
    /// <summary>
    /// Десериализация рерзультата поиска
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static Dictionary<string, string> Deserialize(string json)
    {
        // Never returns null: a null result or any parse exception leaves the empty dictionary.
        Dictionary<string, string> d = new Dictionary<string, string>();
        try
        {
            var obj = JsonSerializer.Deserialize<Dictionary<string, string>>(json, CommonSerializeOptions.Get());
            if (obj != null)
                d = obj;
        }
        catch
        {
        }
        return d;
    }
    /// <summary>
    /// Applies saved values to Params. It skips empty values and keys that Params.Data lacks, and
    /// dispatches on the key text. Result reflects only the last key processed, not all of them. An
    /// exception is logged and stops the loop, leaving Params partly filled.
    /// </summary>
    public bool Load(Dictionary<string, string> OSParams, SearchOSParams Params)
    {
        bool Result = false;
        try
        {
            foreach (var p in OSParams)
            {
                if (!String.IsNullOrEmpty(p.Value))
                    if (Params.Data.TryGetValue(p.Key, out var element))
                    {
                        // Empty pieces are removed but not trimmed here, e.g. "a,,b" gives
                        // ["a","b"]; ParseValue trims each piece.
                        var vList = p.Value.Split(",", StringSplitOptions.RemoveEmptyEntries).ToList();
                        switch (p.Key)
                        {
                            case "Имя компьютера":
                                // Free-text criteria keep the whole value unsplit, e.g. "pc1,pc2".
                                // DismemberLike later splits it into separate ILIKE alternatives.
                                element.Text = p.Value;
                                element.SelectedValue = new(element.Text, 0);
                                Result = !element.Text.Empty();
                                break;
                            case "Последний авторизованный пользователь":
                                element.Text = p.Value;
                                element.SelectedValue = new(element.Text, 0);
                                Result = !element.Text.Empty();
                                break;
                            case "IP-адрес компьютера":
                                element.Text = p.Value;
                                element.SelectedValue = new(element.Text, 0);
                                Result = !element.Text.Empty();
                                break;
                            case "Версия агента":
                                element.Text = p.Value;
                                element.SelectedValue = new(element.Text, 0);
                                Result = !element.Text.Empty();
                                break;
                            case "Время простоя, дн. (не менее чем)":
                                element.Text = p.Value;
                                // A non-integer value still sets Text, but it leaves SelectedValue
                                // and Result unchanged.
                                if (int.TryParse(element.Text, out var dt))
                                {
                                    element.SelectedValue = new(element.Text, dt, 0);
                                    Result = true;
                                }
                                break;
                            case "Операционная система":
                                Result = ParseValue(vList, Params.OSNameList, element);
                                break;
                            case "Версии .NET Core":
                                Result = ParseValue(vList, Params.DotNetCoreVersion, element);
                                break;
                            case "Версии ASP.NET Core":
                                Result = ParseValue(vList, Params.AspNetCoreVersion, element);
                                break;
                            case "Тип ОС":
                                Result = ParseValue(vList, Params.OSTypeList, element);
                                break;
                            case "Разрядность ОС":
                                Result = ParseValue(vList, Params.OSBitness, element);
                                break;
                            case "Региональные настройки":
                                Result = ParseValue(vList, Params.OSLocaleList, element);
                                break;
                            case "Версии .NET Framework":
                                Result = ParseValue(vList, Params.NetFXNameList, element);
                                break;
                            case "Видеоадаптер":
                                Result = ParseValue(vList, Params.VideoAdaptersList, element);
                                break;
                            case "Скорость сетевого адаптера":
                                Result = ParseValue(vList, Params.NetworkSpeed, element);
                                break;
                            case "Тип системного накопителя":
                                Result = ParseValue(vList, Params.SystemDriveType, element);
                                break;
                            case "Состояние UAC":
                                Result = ParseValue(vList, Params.UacState, element);
                                break;
                            case "Состояние DEP":
                                Result = ParseValue(vList, Params.DepPolicys, element);
                                break;
                            case "Размер оперативной памяти (Гб)":
                                 Result = ParseValue(vList, Params.OSMemory, element);
                                break;
                            case "Количество ядер процессора":
                                Result = ParseValue(vList, Params.ProcessorCoreCount, element);
                                break;
                        }
                        // Синхронизация значения текстового представления
                        if (element.SelectInList)
                        {
                            // For list-backed criteria, Text and ListText are rebuilt from
                            // SelectedValues. IsSelected is true only when at least one value is
                            // present. Example: Windows and Linux give Text "Windows, Linux" and
                            // ListText "'Windows', 'Linux'". This runs for any processed key whose
                            // entry has SelectInList, whether or not the switch handled it.
                            element.Text = string.Empty;
                            element.ListText = string.Empty;
                            if (element.SelectedValues == null)
                                element.IsSelected = false;
                            else
                                if (element.SelectedValues.Count() == 0)
                                element.IsSelected = false;
                            else
                            {
                                element.IsSelected = true;
                                element.Text = string.Join(", ", element.SelectedValues.Select(x => x.StringView));
                                element.ListText = string.Join(", ", element.SelectedValues.Select(x => $"'{x.StringView}'"));
                            }

                        }
                    }
            }
        }
        catch (Exception e)
        {
            // The message is logged and the exception swallowed, so callers see only the Result
            // value.
            CommonData.LogErrorPlus("SearchOSModel.Deserialize.Error:" + e.Message);
        }
        return (Result);
    }

    /// <summary>
    /// Forwards each criterion's change notification unchanged to ConditionsUpdatedNotify
    /// subscribers.
    /// </summary>
    private void OnSelectedChanged(object sender, EventArgs eArgs)
    {
        ConditionsUpdatedNotify?.Invoke(sender, eArgs);
    }

    /// <summary>
    /// Проверка - заданы ли критерии поиска
    /// </summary>
    /// <returns></returns>
    public bool SearchConditionsDefined()
    {
        // Returns true at the first selected criterion; false when none is selected or Data is
        // empty.
        foreach (var cond in SearchParams.Data)
        {
            if (cond.Value.IsSelected)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Static form used by PrepareSearchConditions so it can check any SearchOSParams, not only
    /// this instance's.
    /// </summary>
    public static bool SearchConditionsDefined(SearchOSParams SearchParams)
    {
        foreach (var cond in SearchParams.Data)
        {
            if (cond.Value.IsSelected)
            {
                return true;
            }
        }
        return false;
    }
    public int SearchConditionsCount()
    {
        // Null-safe: a missing SearchParams or Data counts as 0.
        return SearchParams?.Data?.Where(ss => ss.Value.IsSelected).Count() ?? 0;
    }

    /// <summary>
    /// Replaces the summary: the list is cleared, a header is added, then one line per selected
    /// criterion; ShortInfo is overwritten through the out parameter.
    /// </summary>
    public void UpdateCriteria()
    {
        ResultsText.Clear();
        ResultsText.Add($"Критерии поиска:\n");
        ResultsText.AddRange(GetCriteria(out ShortInfo));
    }

    /// <summary>
    /// Checks each criterion in a fixed order and reads only its Text. For every selected one, it
    /// adds a long line to the list and a short line to shortInfo. Example: ComputerName "pc" and
    /// Downtime "30" give ["Имя ПК содержит 'pc'", "Время простоя не менее 30 дн."], and shortInfo
    /// "Комп: pc\nПростой &gt;= 30 дн.".
    /// </summary>
    public List<string> GetCriteria(out string shortInfo)
    {
        shortInfo = "";
        var sep1 = "\n";
        var cr = new List<string>();
        if (SearchParams.ComputerName.IsSelected)
        {
            cr.Add($"Имя ПК содержит '{SearchParams.ComputerName.Text}'");
            // The ternary puts a separator only between entries, so shortInfo has no leading
            // newline.
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Комп: {SearchParams.ComputerName.Text}";
        }
        if (SearchParams.IPAddress.IsSelected)
        {
            cr.Add($"IP-адрес содержит '{SearchParams.IPAddress.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"IP: {SearchParams.IPAddress.Text}";
        }
        if (SearchParams.AgentVersion.IsSelected)
        {
            cr.Add($"Версия агента {SearchParams.AgentVersion.Text}");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Агент v. {SearchParams.AgentVersion.Text}";
        }
        if (SearchParams.Downtime.IsSelected)
        {
            cr.Add($"Время простоя не менее {SearchParams.Downtime.Text} дн.");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Простой >= {SearchParams.Downtime.Text} дн.";
        }
        if (SearchParams.OSTypeList.IsSelected)
        {
            cr.Add($"Тип ОС '{SearchParams.OSTypeList.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Тип ОС: {SearchParams.OSTypeList.Text}";
        }
        if (SearchParams.OSNameList.IsSelected)
        {
            cr.Add($"Операционная система '{SearchParams.OSNameList.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"ОС: {SearchParams.OSNameList.Text}";
        }
        if (SearchParams.LastLogonUser.IsSelected)
        {
            cr.Add($"Имя посл.пользователя '{SearchParams.LastLogonUser.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"LastUser: {SearchParams.LastLogonUser.Text}";
        }
        if (SearchParams.OSBitness.IsSelected)
        {
            cr.Add($"Разрядность ОС '{SearchParams.OSBitness.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Разряд. ОС: {SearchParams.OSBitness.Text}";
        }
        if (SearchParams.OSLocaleList.IsSelected)
        {
            cr.Add($"Язык ОС '{SearchParams.OSLocaleList.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Язык ОС: {SearchParams.OSLocaleList.Text}";
        }
        if (SearchParams.NetFXNameList.IsSelected)
        {
            cr.Add($"Версии .NET Framework '{SearchParams.NetFXNameList.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $".NET Framework: {SearchParams.NetFXNameList.Text}";
        }
        if (SearchParams.DotNetCoreVersion.IsSelected)
        {
            cr.Add($"Версии .NET Core '{SearchParams.DotNetCoreVersion.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $".NET Core: {SearchParams.DotNetCoreVersion.Text}";
        }
        if (SearchParams.AspNetCoreVersion.IsSelected)
        {
            cr.Add($"Версии ASP.NET Core '{SearchParams.AspNetCoreVersion.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"ASP.NET Core: {SearchParams.AspNetCoreVersion.Text}";
        }
        if (SearchParams.SystemDriveType.IsSelected)
        {
            cr.Add($"Тип системного накопителя '{SearchParams.SystemDriveType.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Тип сис. накопителя: {SearchParams.SystemDriveType.Text}";
        }
        if (SearchParams.VideoAdaptersList.IsSelected)
        {
            cr.Add($"Видеоадаптер '{SearchParams.VideoAdaptersList.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Видеоадаптер: {SearchParams.VideoAdaptersList.Text}";
        }
        if (SearchParams.NetworkSpeed.IsSelected)
        {
            cr.Add($"Скорость сетевого адаптера '{SearchParams.NetworkSpeed.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Скорость сетевого адаптера: {SearchParams.NetworkSpeed.Text}";
        }
        if (SearchParams.UacState.IsSelected)
        {
            cr.Add($"Состояние UAC '{SearchParams.UacState.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"UAC: {SearchParams.UacState.Text}";
        }
        if (SearchParams.DepPolicys.IsSelected)
        {
            cr.Add($"Состояние DEP '{SearchParams.DepPolicys.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"DEP: {SearchParams.DepPolicys.Text}";
        }
        if (SearchParams.OSMemory.IsSelected)
        {
            cr.Add($"Размер оперативной памяти (Гб) '{SearchParams.OSMemory.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"ОП: {SearchParams.OSMemory.Text}Гб";
        }
        if (SearchParams.ProcessorCoreCount.IsSelected)
        {
            cr.Add($"Количество ядер процессоров '{SearchParams.ProcessorCoreCount.Text}'");
            shortInfo += (shortInfo == "" ? "" : sep1) + $"Ядер процессора: {SearchParams.ProcessorCoreCount.Text}";
        }
        return (cr);
    }

    /// <summary>
    /// Вернуть patttern-условие для запроса
    /// </summary>
    private static string DismemberLike(string fieldName, string text)
    {
        // Builds an OR of ILIKE patterns from free text: '*' becomes '%', the text is split on ','
        // or ';', and each piece is wrapped in '%' with quotes doubled. Returns an empty string
        // when no non-empty piece remains. Example: ("H.HostName", "pc*, o'k;") gives "(H.HostName
        // ILIKE '%pc%' OR H.HostName ILIKE '%o''k%')".
        string Result = "";

        // Заменяем '*' на '%'
        text = text.Replace("*", "%").Trim();

        // Расчленяем текст на части, разделенные ';' или ',' (т.е. несколько значений для 1 параметра)
        string s = text;
        while (true)
        {
            // After each cut, text holds the rest. A trailing separator leaves an empty rest that
            // is skipped on the next pass, which then ends the loop.
            int p = text.IndexOfAny(new char[] { ',', ';' });
            if (p >= 0)
            {
                s = text.Substring(0, p);
                text = text.Substring(p + 1);
            }
            else
                s = text;   // точек разделения нет

            // Подготовка к вставке в LIKE
            s = s.Trim();
            if (!s.Empty())
            {
                // The wrapping gives substring matching; a piece already starting or ending with
                // '%' is not wrapped again on that side.
                if (!s.StartsWith('%'))
                    s = "%" + s;
                if (!s.EndsWith("%"))
                    s += "%";
                // Doubling single quotes keeps the value inside the SQL string literal.
                s = s.Replace("'", "''");

                // Добавление в строку условия
                Result += $"{(Result.Empty() ? "" : " OR ")}{fieldName} ILIKE '{s}'";
            }
            if (p >= 0)
            {
                continue;
            }
            else
            {
                break;
            }
        }
        if (!Result.Empty())
        {
            Result = "(" + Result + ")";
        }
        return (Result);
    }

    /// <summary>
    /// Returns one SQL fragment per selected criterion, or an empty list when nothing is selected.
    /// The fragments use the table aliases H, N, S and V, so they only fit a query that defines
    /// those aliases.
    /// </summary>
    public static List<string> PrepareSearchConditions(SearchOSParams SearchParams, bool logIt = false)
    {
        List<string> slist = new();
        if (!SearchConditionsDefined(SearchParams))
            return slist;

        // Имя компьютера
        if (SearchParams.ComputerName.IsSelected)
        {
            slist.Add(DismemberLike(@"H.HostName", SearchParams.ComputerName.Text));
        }

        // IP - адрес
        if (SearchParams.IPAddress.IsSelected)
        {
            slist.Add(DismemberLike(@"N.preferredip", SearchParams.IPAddress.Text));
        }

        // AgentVersion
        if (SearchParams.AgentVersion.IsSelected)
        {
            // Invalid version text adds no fragment. Both sides go through the database function
            // version_to_array, and "=" is used when no operator was parsed.
            var v = Welletec.GARVANEX.Common.VERSION.VersionCompareValidator.Parse(SearchParams.AgentVersion.Text);
            if (v.isValid)
            {
                var or = $"(version_to_array(H.AgentVersion) {v.operatorStr ?? "="} version_to_array('{v.version}'))";
                slist.Add(or);
            }
        }

        // Простой, дн.
        if (SearchParams.Downtime.IsSelected)
        {
            // Compares the day part of the interval since the last report, e.g. Text "30" gives
            // "DATE_PART('day',LOCALTIMESTAMP - H.lastreportat) >= 30"; non-integer text adds
            // nothing.
            if (int.TryParse(SearchParams.Downtime.Text, out var downtimeDays))
                slist.Add($@"DATE_PART('day',LOCALTIMESTAMP - H.lastreportat) >= " + downtimeDays);
        }

        // Тип ОС Windows\Linux
        if (SearchParams.OSTypeList.IsSelected)
        {
            // The pattern match adds a fragment only when JustValue boxes an Int32; coalesce makes
            // a NULL PlatformID compare as 0.
            if (SearchParams.OSTypeList.SelectedValue?.JustValue is Int32 OSType)
            {
                slist.Add($@"coalesce(H.PlatformID,0) = {OSType}");
            }
        }

        // 02-04-2024 (+List)
        // Операционная система
        if (SearchParams.OSNameList.IsSelected)
        {
            // An empty string from GetItemsCondition means no fragment is added.
            string s = SearchParams.OSNameList.GetItemsCondition("S.OSName", true);
            if (s != "")
            {
                slist.Add("(" + s + ")");
            }
        }

        // Имя пользователя
        if (SearchParams.LastLogonUser.IsSelected)
        {
            slist.Add(DismemberLike(@"H.lastloggedonuser", SearchParams.LastLogonUser.Text));
        }

        // Разрядность ОС: 0 - x32, 1 - x64
        if (SearchParams.OSBitness.IsSelected && SearchParams.OSBitness.SelectedValue != null)
        {
            // JustValue must box an Int32, otherwise the cast throws InvalidCastException. 0 maps
            // to "0" and every other value maps to "1".
            slist.Add(@"S.Is64BitOS=" + ((Int32)SearchParams.OSBitness.SelectedValue.JustValue == 0 ? "0" : "1"));
        }

        // 02-04-2024 (+List)
        // Язык ОС
        if (SearchParams.OSLocaleList.IsSelected)
        {
            string s = SearchParams.OSLocaleList.GetItemsCondition("S.SystemLocale", true);
            if (s != "")
            {
                slist.Add("(" + s + ")");
            }
        }

        // 02-04-2024 (+List)
        // Версии .NET Framework
        if (SearchParams.NetFXNameList.IsSelected)
        {
            string s = SearchParams.NetFXNameList.GetItemsCondition("S.DotNetVersion", true);
            if (s != "")
            {
                slist.Add("(" + s + ")");
            }
        }

        // Версия .NET Core
        if (SearchParams.DotNetCoreVersion.IsSelected)
        {
            string s = SearchParams.DotNetCoreVersion.GetItemsCondition("S.netcoreversions", false);
            if (s != "")
            {
                slist.Add("(" + s + ")");
            }
        }

        // Версия ASP.NET Core
        if (SearchParams.AspNetCoreVersion.IsSelected)
        {
            string s = SearchParams.AspNetCoreVersion.GetItemsCondition("S.aspnetcoreversions", false);
            if (s != "")
            {
                slist.Add("(" + s + ")");
            }
        }

        // Тип системного накопителя
        if (SearchParams.SystemDriveType.IsSelected)
        {
            // Same 0-or-1 mapping and Int32 requirement as bitness, read from SelectedValue.
            slist.Add(@"S.SystemDriveType=" + ((Int32)SearchParams.SystemDriveType.SelectedValue.JustValue == 0 ? "0" : "1"));
        }

        // 02-04-2024 (+List)
        // Видеоадаптер
        if (SearchParams.VideoAdaptersList.IsSelected)
        {
            string s = SearchParams.VideoAdaptersList.GetItemsCondition("V.Name", true);
            if (s != "")
            {
                slist.Add("(" + s + ")");
            }
        }

        // Скорость сетевого адаптера
        if (SearchParams.NetworkSpeed.IsSelected)
        {
            // Можно выбирать по интересующим значениям
            // Для этого, при заполнении выпадающего списка, на JustValue помещаются значения в байтах
            // Формируем сразу or по выбранным
            string s = SearchParams.NetworkSpeed.GetItemsJustValueCondition("N.CoalesceSpeed");
            if (s != "")
            {
                slist.Add("(" + s + ")");
            }

        }

        // Состояние UAC: 0 - On, 1 - Off
        if (SearchParams.UacState.IsSelected && SearchParams.UacState.SelectedValue != null)
        {
            slist.Add(@"S.IsUacEnabled=" + ((Int32)SearchParams.UacState.SelectedValue.JustValue == 0 ? "0" : "1"));
        }

        // Состояние DEP
        if (SearchParams.DepPolicys.IsSelected)
        {
            // Each selected StringView is parsed as an invariant-culture integer, and values that
            // do not parse are dropped, e.g. "0", "2", "x" give "S.DepPolicy IN (0, 2)".
            var depValues = SearchParams.DepPolicys.SelectedValues
                .Select(x => long.TryParse(x.StringView?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? (long?)n : null)
                .Where(n => n.HasValue)
                .Select(n => n.Value.ToString(CultureInfo.InvariantCulture));
            slist.Add("S.DepPolicy IN (" + string.Join(", ", depValues) + ")");
        }

        // Размер оперативной памяти. В запросе 1Гб = 1024^3 байт
        if (SearchParams.OSMemory.IsSelected)
        {
            // Each selected JustValue is the upper bound of a size bucket in whole gigabytes.
            // CEILING rounds the byte count up, e.g. 8,000,000,000 bytes gives 7.45, rounded up to
            // 8, which falls in the 16 bucket (>= 8 and < 16). The buckets are ORed together.
            string strCondition = "";
            foreach (var sRam in SearchParams.OSMemory.SelectedValues)
            {
                switch ((Int32)sRam.JustValue)
                {
                    case 2:                         // Меньше 2Гб
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"(CEILING(S.TotalPhysicalMemory/1073741824.0) < 2) ";
                        break;
                    case 4:                         // Больше или равно 2Гб и меньше 4Гб
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"(CEILING(S.TotalPhysicalMemory/1073741824.0) >= 2 AND CEILING(S.TotalPhysicalMemory/1073741824.0) < 4)";
                        break;
                    case 8:                         // Больше или равно 4Гб и меньше 8Гб
                        // Without inner parentheses this still groups correctly, because AND binds
                        // tighter than OR.
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"CEILING(S.TotalPhysicalMemory/1073741824.0) >= 4 AND CEILING(S.TotalPhysicalMemory/1073741824.0) < 8";
                        break;
                    case 16:                         // Больше или равно 8Гб и меньше 16Гб
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"CEILING(S.TotalPhysicalMemory/1073741824.0) >= 8 AND CEILING(S.TotalPhysicalMemory/1073741824.0) < 16";
                        break;
                    case 32:                         // Больше или равно 16Гб и меньше 32Гб
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"CEILING(S.TotalPhysicalMemory/1073741824.0) >= 16 AND CEILING(S.TotalPhysicalMemory/1073741824.0) < 32";
                        break;
                    case 128:                         // Больше или равно 32Гб
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"CEILING(S.TotalPhysicalMemory/1073741824.0) >= 32";
                        break;
                    default:                         // Больше 32Гб (старый вариант)
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"CEILING(S.TotalPhysicalMemory/1073741824.0) > 32";
                        break;
                }
            }
            // The outer parentheses keep the OR group intact when it is combined with the other
            // fragments.
            strCondition = "(" + strCondition + ")";
            slist.Add(strCondition);

        }

        // Кол-во ядер процессора
        if (SearchParams.ProcessorCoreCount.IsSelected)
        {
            // Same bucket scheme for core counts; a JustValue outside 2, 4, 8, 16 and 32 adds no
            // alternative.
            string strCondition = "";
            foreach (var sCoreCount in SearchParams.ProcessorCoreCount.SelectedValues)
            {
                switch ((Int32)sCoreCount.JustValue)
                {
                    case 2:                         // Меньше 2
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"S.ProcessorsCoreCount < 2";
                        break;
                    case 4:                         // Больше или равно 2 и меньше 4
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"S.ProcessorsCoreCount >= 2 AND S.ProcessorsCoreCount < 4";
                        break;
                    case 8:                         // Больше или равно 4 и меньше 8
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"S.ProcessorsCoreCount >= 4 AND S.ProcessorsCoreCount < 8";
                        break;
                    case 16:                         // Больше или равно 8 и меньше 16
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"S.ProcessorsCoreCount >= 8 AND S.ProcessorsCoreCount < 16";
                        break;
                    case 32:                         // Больше или равно 16
                        strCondition += (!String.IsNullOrEmpty(strCondition) ? " OR " : "") + @"S.ProcessorsCoreCount >= 16";
                        break;
                }
            }
            strCondition = "(" + strCondition + ")";
            slist.Add(strCondition);
        }

        return (slist);
    }
    /// <summary>
    /// Rebuilds SearchConditions from the current criteria and starts a new Results set. It runs
    /// the query, optionally on the given connection, and reads column 0 of each row as an id,
    /// visiting rows ordered by trimmed column 1. Duplicate ids collapse in the set, and a null or
    /// empty result leaves 0. It appends the count line to ResultsText without clearing it and
    /// returns true on every path that reaches the end.
    /// </summary>
    public async Task<bool> Search(bool logIt = false, ConnectionResult con = null)
    {
        SearchConditions = PrepareSearchConditions(this.SearchParams, logIt);

        Results = new HashSet<int>();
        var lObj = await pgEngine.SearchOS(this.SearchConditions, logIt, conn: con?.Connection);
        if (lObj != null && lObj.Count > 0)
        {
            foreach (var o in lObj.OrderBy(r => Convert.ToString(r[1]).Trim()).ToList())
            {
                // Convert.ToInt32 requires column 0 to hold a value convertible to an integer.
                Results.Add(Convert.ToInt32(o[0]));
            }
        }
        ResultsText.Add($"Найдено: {Results.Count}");
        ResultsCount = $"Найдено: {Results.Count}";
        return (true);
    }
}
