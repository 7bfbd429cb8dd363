/*
 * Defines the OS-level search criteria as SelectedData entries, one property each. The constructor
 * sets the input checks (an IPv4 pattern with wildcards, a downtime range and an agent-version
 * pattern with an optional comparison operator), then registers the criteria in Data under display
 * labels. UpdateFromDB fills the choice lists of the list criteria from the database.
 */
namespace Welletec.GARVANEX.Console.Data
{
    using Welletec.GARVANEX.Common;
    using Welletec.GARVANEX.Console.ConsoleCommon;
    using Welletec.GARVANEX.Console.Data.Model;
    using Welletec.GARVANEX.PGSQL;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;

    public class SearchOSParams
    {
        /// <summary>
        /// Keyed by the display label shown to the user, so two criteria cannot share a label.
        /// </summary>
        public Dictionary<string, SelectedData> Data { get; set; } = [];

        public SelectedData ComputerName { get; set; } = new(typeof(string), false, false);
        public SelectedData IPAddress { get; set; } = new(typeof(string), false, false);
        public SelectedData Downtime { get; set; } = new(typeof(int?), false, false);
        public SelectedData LastLogonUser { get; set; } = new(typeof(string), false, false);
        public SelectedData OSTypeList { get; set; } = new(typeof(OSEnum), true, true);
        /// <summary>
        /// Each criterion built with the parameterless constructor here (OS names, locales, .NET
        /// Framework, video adapters, .NET Core, ASP.NET Core) gets its items from UpdateFromDB.
        /// </summary>
        public SelectedData OSNameList { get; set; } = new();
        public SelectedData OSBitness { get; set; } = new(typeof(OSBitnessCriteria), false, false);
        public SelectedData OSLocaleList { get; set; } = new();
        public SelectedData NetFXNameList { get; set; } = new();
        public SelectedData VideoAdaptersList { get; set; } = new();
        public SelectedData NetworkSpeed { get; set; } = new(typeof(long), true, false);
        public SelectedData SystemDriveType { get; set; } = new(typeof(SystemDriveTypeCriteria), false, false);
        public SelectedData UacState { get; set; } = new(typeof(UacStateCriteria), false, false);
        public SelectedData DepPolicys { get; set; } = new(typeof(DepPolicy), false, false);
        public SelectedData OSMemory { get; set; } = new(typeof(OSMemoryCriteria), false, false);
        public SelectedData DotNetCoreVersion { get; set; } = new();
        public SelectedData AspNetCoreVersion { get; set; } = new();
        public SelectedData ProcessorCoreCount { get; set; } = new(typeof(ProcessorCoreCountCriteria), false, false);
        
        public SelectedData AgentVersion { get; set; } = new(typeof(string), false, false);

        public SearchOSParams()
        {
            // Four dot-separated octets, each 0-255 or * as a wildcard, so "10.0.*.5" matches. The
            // pattern is bounded by \b or the input edges rather than anchored to the whole input.
            string pattern = @"(?:^|\b)((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?|\*)(\.|$)){4}(?:\b|$)";
            IPAddress.SetPattern(pattern, "Не соответствует шаблону IPv4", "Соответствует шаблону IPv4");
            // Downtime is the number of idle days, with 1 and 9999 given as the range bounds.
            Downtime.SetRange(1, 9999);
            
            // One to four dot-separated parts, each 0 or 1 to 3 digits with no leading zero, so
            // "1.2.30" matches and "01.2" does not.
            string version = @"(0|[1-9]\d{0,2})(?:\.(0|[1-9]\d{0,2}))?(?:\.(0|[1-9]\d{0,2}))?(?:\.(0|[1-9]\d{0,2}))?";
            // The comparison operators =, ==, !=, >, >=, < and <=.
            string op = @"(?:==?|!=|>=?|<=?)";
            // The operator must be followed by whitespace: ">= 2.1" and "2.1" match, ">=2.1" does
            // not; surrounding spaces are allowed.
            pattern = $@"^\s*(?:({op})\s+)?{version}\s*$";
            
            AgentVersion.SetPattern(pattern, "Не соответствует шаблону [ =, ==, !=, >, >=, <, <= ] версия", "Соответствует шаблону");
            AgentVersion.Tooltip = "Может начинаться с оператора сравнения (=, ==, !=, >, >=, <, <=)";



            Data.Add("Имя компьютера", ComputerName);
            Data.Add("IP-адрес компьютера", IPAddress);
            Data.Add("Тип ОС", OSTypeList);
            Data.Add("Операционная система", OSNameList);
            Data.Add("Версия агента", AgentVersion);
            Data.Add("Последний авторизованный пользователь", LastLogonUser);
            Data.Add("Время простоя, дн. (не менее чем)", Downtime);
            Data.Add("Разрядность ОС", OSBitness);
            Data.Add("Региональные настройки", OSLocaleList);
            Data.Add("Видеоадаптер", VideoAdaptersList);
            Data.Add("Скорость сетевого адаптера", NetworkSpeed);
            Data.Add("Тип системного накопителя", SystemDriveType);
            Data.Add("Состояние UAC", UacState);
            Data.Add("Состояние DEP", DepPolicys);
            Data.Add("Размер оперативной памяти (Гб)", OSMemory);            
            Data.Add("Версии .NET Framework", NetFXNameList);
            Data.Add("Версии .NET Core", DotNetCoreVersion);
            Data.Add("Версии ASP.NET Core", AspNetCoreVersion);            
            Data.Add("Количество ядер процессора", ProcessorCoreCount);
        }
        /// <summary>
        /// Opens its own connection and returns silently on failure, leaving every list as it was.
        /// </summary>
        public void UpdateFromDB(ConsolePGSQLEngine pgEngine)
        {
            int idx;
            using (ConnectionResult c = pgEngine.GetConnection(nameof(SearchOSModel) + "." + nameof(UpdateFromDB)))
            {
                if (!c.IsSuccess) return;
                Npgsql.NpgsqlConnection connection = c.Connection;
                
                // idx is shared by the lambdas, so it is reset before each list to number that
                // list's items from 0.
                idx = 0;
                OSNameList.Items.Clear();
                // When the query returns null, the list is left cleared and empty.
                pgEngine.GetOSNames(connection)?.ForEach(o =>
                {
                    // Each value is converted with DBString using ParamValue.EmptyParamValue, and
                    // idx is given as both of the numeric arguments.
                    OSNameList.Items.Add(new ParamValue(o[0].DBString(ParamValue.EmptyParamValue), idx, idx));
                    idx++;
                });
                idx = 0;
                DotNetCoreVersion.Items.Clear();
                pgEngine.GetDotNetCoreVersions(connection)?.ForEach(o =>
                {
                    DotNetCoreVersion.Items.Add(new ParamValue(o[0].DBString(ParamValue.EmptyParamValue), idx, idx));
                    idx++;
                });
                idx = 0;
                AspNetCoreVersion.Items.Clear();
                pgEngine.GetAspNetCoreVersions(connection)?.ForEach(o =>
                {
                    AspNetCoreVersion.Items.Add(new ParamValue(o[0].DBString(ParamValue.EmptyParamValue), idx, idx));
                    idx++;
                });
                idx = 0;
                OSLocaleList.Items.Clear();
                pgEngine.GetOSLocaleNames(connection)?.ForEach(o =>
                {
                    OSLocaleList.Items.Add(new ParamValue(o[0].DBString(ParamValue.EmptyParamValue), idx, idx));
                    idx++;
                });
                idx = 0;
                NetFXNameList.Items.Clear();
                pgEngine.GetNetFXNames(connection)?.ForEach(o =>
                {
                    NetFXNameList.Items.Add(new ParamValue(o[0].DBString(ParamValue.EmptyParamValue), idx, idx));
                    idx++;
                });
                idx = 0;
                VideoAdaptersList.Items.Clear();
                pgEngine.GetVieoAdapterNames(connection)?.ForEach(o =>
                {
                    VideoAdaptersList.Items.Add(new ParamValue(o[0].DBString(ParamValue.EmptyParamValue), idx, idx));
                    idx++;
                });
                idx = 0;
                NetworkSpeed.Items.Clear();
                pgEngine.GetNetworkSpeed(connection)?.ForEach(o =>
                {
                    var v = o[0].DBLong();
                    // Unlike the other lists, the item value is the speed itself; a speed of 0 is
                    // shown as "Не определено", and other speeds are formatted with
                    // NetworkSpeedView.
                    NetworkSpeed.Items.Add(new ParamValue(v == 0 ? "Не определено" : v.NetworkSpeedView(), v, idx));
                    idx++;
                });
            }
        }
    }
}
