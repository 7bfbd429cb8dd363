/*
 * Collects display adapter details on Linux by running lshw -xml -C display and reading each child
 * element of the XML root as one adapter, then adds the resulting VIDEO_SETTINGS entries to a
 * VIDEOS_SETTINGS record. Only vendor, product, bus info, description and the resolution setting
 * come from the XML; the other fields get fixed empty, zero or unknown values. Any exception from
 * the command or the parsing is logged and leaves the record without adapters, while AgentId and
 * HostName are still set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Google.Protobuf.WellKnownTypes;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux;
static class c_VIDEOS_SETTINGS
{
    static AgentSettingsStorage agentSettings => AgentSettingsService.AgentSettings;
    static string cmd = "lspci | grep -i vga";
    /// <summary>
    /// Replaced on each successful Get, so it holds the adapters from the last call that parsed.
    /// </summary>
    static List<VIDEO_SETTINGS> videoAdapters = new List<VIDEO_SETTINGS>();

    public static VIDEOS_SETTINGS Get(ILoggerFactory loggerFactory)
    {
        ILogger log = loggerFactory.CreateLogger(typeof(Collectors.Windows.c_VIDEO_SETTINGS).FullName!);
        VIDEOS_SETTINGS result = new VIDEOS_SETTINGS();
        try
        {
            log.LogInformation("Запущен сбор информации о видеоадаптерах.");
            result.AgentId = agentSettings.AgentId;

            var singularParser = new Collectors.Linux.ProcessParcers.SingularParser();
            var tableParser = new Collectors.Linux.ProcessParcers.TableParser();
            var dictionatyParser = new Collectors.Linux.ProcessParcers.DictionaryParser();

            string processName = "lshw";
            string arguments = "-xml -C display";
            // SingularParser ignores the separator; the whole XML text comes back as one string.
            var str = ((SingularParser)singularParser.WithProcessToParse(processName, arguments, " ")).Parse();
            videoAdapters = parseXml(str);
            result.Items.Add(videoAdapters);
        }
        catch (Exception ex)
        {
            log.LogException(ex);
        }
        finally
        {
            log.LogInformation("Завершен сбор информации о видеоадаптерах.");
        }
        // Runs after the finally block; then AgentId is set again and HostName added even when
        // collection failed.
        Collector.LogSettings(result);
        result.AgentId = agentSettings.AgentId;
        result.HostName = CommonData.Hostname;
        return result;
    }

    private static List<VIDEO_SETTINGS> parseXml(string inputXml)
    {
        var result = new List<VIDEO_SETTINGS>();
        var XmlDoc = new XmlDocument();
        // LoadXml throws on empty or malformed output, and Get's handler catches it.
        XmlDoc.LoadXml(inputXml);
        var root = XmlDoc.DocumentElement;
        if (root != null)
        {
            // Each child element of the root is taken as one adapter entry.
            foreach (XmlElement nodo in root)
            {
                // Fields not found in the adapter element keep these empty values; DriverVersion,
                // InstalledDisplayDrivers and AdapterDACType are never read from the XML.
                string AdapterCompatibility = "",//Компания-производитель.
                       Product = "",//Модель видеоадаптера.
                       Caption = "",//Краткое описание видеоадаптера (которое используется в других средствах, например, диспетчере устройств).
                       DeviceID = "", //Уникальный идентификатор видеоадаптера.
                       DriverVersion = "", //Версия драйвера.
                       InstalledDisplayDrivers = "", //Список драйверов в порядке загрузки.
                       Name = "", //Имя видеоадаптера.
                       AdapterDACType = ""; //Тип ЦАП (аналого-цифровой преобразователь).
                // Availability and ConfigManagerErrorCode stay 0; the resolutions change only when
                // a resolution setting is found.
                int ConfigManagerErrorCode = 0,//Код ошибки, регистрируемой службой Plug and Play.
                    CurrentHorizontalResolution = 0, //Текущее горизонтальное разрешение (в пикселях).
                    CurrentVerticalResolution = 0,//Текущее вертикальное разрешение (в пикселях).
                    Availability = 0;//Доступность видеоконтроллера.

                long AdapterRAM = 0;//Общий объем видеопамяти платы, судя по документации, данное поле 32-битовое и если размер видеопамяти больше 232 – 1, то значимыми являются только младшие 32 разряда. объем памяти видеоадаптера.
                // Timestamp.FromDateTime accepts only UTC values, hence ToUniversalTime; both
                // timestamps start from the default DateTime and are never updated from the XML.
                DateTime defaultValue = new DateTime();
                Timestamp DriverDate = Timestamp.FromDateTime(defaultValue.ToUniversalTime()),////Дата выпуска драйвера.
                          ObtainedAt = Timestamp.FromDateTime(defaultValue.ToUniversalTime());

                // Direct children are matched by element name; a later child with the same name
                // overwrites the earlier value.
                foreach (XmlNode nodo2 in nodo.ChildNodes)
                {
                    if (nodo2.Name == "product")
                        Product = nodo2.InnerText;
                    if (nodo2.Name == "vendor")
                        AdapterCompatibility = nodo2.InnerText;
                    if (nodo2.Name == "businfo")
                        DeviceID = nodo2.InnerText;
                    if (nodo2.Name == "description")
                        Caption = nodo2.InnerText;
                    if (nodo2.Name == "configuration")
                    {
                        foreach (XmlNode nodo3 in nodo2.ChildNodes)
                        {
                            // Only configuration children with id "resolution" are used; the value
                            // "1920,1080" splits on the comma into horizontal 1920 and vertical
                            // 1080.
                            if (nodo3.Attributes["id"].InnerText == "resolution")
                            {
                                string[] str = nodo3.Attributes?["value"].InnerText.Split(",");
                                CurrentHorizontalResolution = int.Parse(str[0]);
                                CurrentVerticalResolution = int.Parse(str[1]);
                            }
                        }
                    }
                }
                // Built from vendor and product, e.g. "Vendor Model"; when neither is found it is
                // a single space.
                Name = AdapterCompatibility + " " + Product;
                result.Add(new VIDEO_SETTINGS()
                {
                    AdapterCompatibility = AdapterCompatibility,
                    AdapterDACType = AdapterDACType,
                    AdapterRAM = AdapterRAM,
                    Availability = Availability,
                    ConfigManagerErrorCode = ConfigManagerErrorCode,
                    Caption = Caption,
                    CurrentHorizontalResolution = CurrentHorizontalResolution,
                    CurrentVerticalResolution = CurrentVerticalResolution,
                    DeviceID = DeviceID,
                    DriverDate = DriverDate,
                    DriverVersion = DriverVersion,
                    InstalledDisplayDrivers = InstalledDisplayDrivers,
                    Name = Name,
                    VideoArchitecture = getArchitecture(Caption),
                    VideoMemoryType = getMemoryType(),
                    ObtainedAt = ObtainedAt
                });
            }
        }
        return result;
    }

    /// <summary>
    /// Returns VideoArchUnknown for whatever caption is passed.
    /// </summary>
    private static int getArchitecture(string architecture)
    {
        //Перечислимый тип, определяющий архитектуру видеокарты.
        return (int)VIDEO_ARCHITECTURE.VideoArchUnknown;
    }
    /// <summary>
    /// Always returns VideoMemoryUnknown.
    /// </summary>
    private static int getMemoryType()
    {
        //Перечислимый тип, определяющий тип памяти видеокарты.
        return (int)VIDEO_MEMORY_TYPE.VideoMemoryUnknown;
    }
}
