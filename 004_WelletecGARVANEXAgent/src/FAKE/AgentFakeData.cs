using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.GARVANEX.Grpc;
using FakeAgent.FakeData;
using System;
using Proto;
using Proto.Remote;
using System.Collections.Concurrent;

namespace Welletec.GARVANEX.Agent.FAKE
{
    /// <summary>
    /// Поставщик данных для формирования фиктивных показаний агента.
    /// Ведет себя так, как заложено в свойствах, которые задает оператор фейкового агента.
    /// </summary>
    public class AgentFakeData : IFakeDataManager
    {
        private const int ERROR_CHANCE = 10; //С такой вероятностью в процентах возникает ошибка выполнения команды
        private const int WARNING_SCHANCE = 10;
        public Version FakeVersion { get; set; } = new Version(5, 1, 0, 25);
        public Version OldVersion { get; set; } = new Version(5, 1, 0, 51);
        private ConcurrentDictionary<string, PID> _actors = new ConcurrentDictionary<string, PID>(); //(MessageDispather,MonitorActor) - коллекция Ак.Мониторинга, уже получивших и зарегистрировавших этот Ак.Агента и подписавшихся на сообщения о выполнении команд

        /// <summary>
        /// Получить PID Ак.Монитора, который выполнил регистрацию AgentInfo.
        /// Этот PID используется для отправки результатов выполнения команд.
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public PID GetMonitorPid(string agentId)
        {
            if (_actors.TryGetValue(agentId, out var pid) && pid != null)
            {
                return pid;
            }
            else
            {
                return MonitorPID;
            }
        }

        public bool UpdatePid(PID pid)
        {
            KeyValuePair<string, PID> found = default;
            foreach (KeyValuePair<string, PID> pair in _actors)
            {
                if (pair.Value.Equals(pid))
                {
                    found = pair;
                    break;
                }
            }
            if (found.Key is null)
            {
                return false;
            }
            if (found.Value.Equals(pid))
            {
                return true;
            }
            return _actors.TryUpdate(found.Key, pid, found.Value);
        }

        public void SetMonitorPid(string agentId, PID pid)
        {
            _ = _actors.TryAdd(agentId, pid);
        }

        public void RemoveMonitorPid(string agentId)
        {
            _ = _actors.TryRemove(agentId, out _);
        }

        public PID MonitorPID { get; set; }
        public PID AgentMessageDispather { get; set; } = null;
        /// <summary>
        /// Операционная система, которая должна быть заявлена Агентом.
        /// Перед тем, как задать данное свойство, оператор должен осознавать, что он имеет смысл только при совпадении задаваемого значения с фактической ОС компьютера..
        /// </summary>
        public PlatformID OSEmulation { get; set; } = PlatformID.Win32NT;
        public string HostName { get; set; } = null; //Если задано, то эта строка будет использоваться, как имя хоста
        public string HostIP { get; set; } = null;   //Если задано, то эта строка будет использоваться, как IP-адрес хоста
        public bool IsOld => FakeVersion < OldVersion;

        /// <summary>
        /// Это поле задает идентификатор агента. Если на данном компьютере запускается несколько Агентов, то, т.к.  
        /// регистрация может быть выполнена только под одинм из них, то остальные будут работать только с каналом передачи сообщений,
        /// что посчитают Системы связи.
        /// </summary>
        public string AgentID { get; set; } = Guid.NewGuid().ToString("D").ToUpper();
        public string MonitorHost { get; set; } = "garvanex-monitor";
        public int MultiAgentCount { get; set; } = 1;
        private ulong _messageId = 0;
        public ulong MessageId => System.Threading.Interlocked.Increment(ref _messageId);
        public void SetData(object data)
        {
            switch (data)
            {
                case SYS_SETTINGS settings:
                    if (!(_settings is null))
                    {
                        return;
                    }
                    else
                    {
                        _settings = settings.Clone();
                    }

                    break;
                case NETS_SETTINGS settings:
                    if (!(_netSettings is null))
                    {
                        return;
                    }
                    else
                    {
                        _netSettings = settings.Clone();
                    }
                    break;
                case VIDEOS_SETTINGS settings:
                    if (!(_videosSettings is null))
                    {
                        return;
                    }
                    else
                    {
                        _videosSettings = settings.Clone();
                    }
                    break;
                case INSTALLED_PRODUCTS products:
                    if (_installedProducts is null)
                    {
                        _installedProducts = products.Clone();
                    }
                    break;
                default:
                    return;
            }
        }
        private SYS_SETTINGS _settings;
        private NETS_SETTINGS _netSettings;
        private VIDEOS_SETTINGS _videosSettings;
        private INSTALLED_PRODUCTS _installedProducts;

        private Random _random = new Random();
        public CommandResult FakeCommand(string descr = "Ненастоящий процесс установки...", bool isRandom = false)
        {
            var rnd = _random.Next(1000, 20000);
            Task.Delay(rnd).Wait(); //Задержка выполнения команды
            if (isRandom)
            {
                rnd = _random.Next(100);
                if (rnd < ERROR_CHANCE) // 10% chance of failure
                {
                    throw new Exception($"Ненастоящая ошибка при выполнении команды, эмулирует ошибку при выполнении команды. \nШанс ошибки {ERROR_CHANCE}%");
                }
                else
                {
                    if ((rnd -= ERROR_CHANCE) < WARNING_SCHANCE) // 10% chance of warning
                    {
                        throw new Welletec.GARVANEX.DCTX.Executers.WarningException($"Ненастоящее предупреждение при выполнении команды, эмулирует завершение выполнения команды с предупреждением. \nШанс предупреждения {WARNING_SCHANCE}%");
                    }
                }
            }
            return new CommandResult() {Type = 1, Value = descr};
        }

        public INSTALLED_PRODUCTS GetInstalledProducts(string hostname, string agentId)
        {
            if (_installedProducts is null)
            {
                return new INSTALLED_PRODUCTS { AgentId = agentId, HostName = hostname, Difference = false };

            }
            var products = _installedProducts.Clone();
            products.AgentId = agentId;
            products.HostName = hostname;
            foreach (INSTALLED_PRODUCT prod in _installedProducts.Items)
            {
                prod.ObtainedAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());
            }
            return products;
        }

        public INSTALLED_PRODUCTS GetInstalledProductsDifference(string hostname = "", string agentId = "")
        {
            if (_installedProducts is null)
            {
                return new INSTALLED_PRODUCTS { AgentId = agentId, HostName = hostname, Difference = true };
            }
            var products = _installedProducts.Clone();
            products.AgentId = agentId;
            products.HostName = hostname;
            products.Difference = true;
            products.Items.Clear();
            foreach (INSTALLED_PRODUCT prod in _installedProducts.Items)
            {
                INSTALLED_PRODUCT p2 = prod.Clone();
                var rnd = _random.Next(101);
                if (rnd < 2) //2% продуктов меняются, когда запрашивается DifferenceInfo
                {
                    p2.ObtainedAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());
                    switch (_random.Next(3))
                    {
                        case 0:
                            p2.ChangeState = CollectChangeState.ChangeDelete;
                            break;
                        case 1:
                            p2.ChangeState = CollectChangeState.ChangeCreate;
                            break;
                        default:
                            p2.ChangeState = CollectChangeState.ChangeUpdate;
                            break;
                    }
                    products.Items.Add(p2);
                }
            }
            return products;
        }

        public NETS_SETTINGS GetNetSettings(string hostname, string agentId)
        {
            if (_netSettings is null)
            {
                return new NETS_SETTINGS { AgentId = agentId, HostName = hostname };
            }
            NETS_SETTINGS settings = _netSettings.Clone();
            settings.AgentId = agentId;
            settings.HostName = hostname;
            foreach (NET_SETTINGS net in _netSettings.Items)
            {
                net.ObtainedAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());
            }
            return settings;
        }

        public SYS_SETTINGS GetSysSettings(string hostname, string agentId)
        {
            if (_settings is null)
            {
                return new SYS_SETTINGS() { AgentId = agentId, HostName = hostname };
            }
            SYS_SETTINGS settings = _settings.Clone();
            settings.HostName = hostname; //Кэширует ClientInfoStorage, если задано несколько виртуальных агентов
            settings.AgentId = agentId;
            return settings;
        }

        public VIDEOS_SETTINGS GetVideoSettings(string hostname, string agentId)
        {
            if (_videosSettings is null)
            {
                return new VIDEOS_SETTINGS() { AgentId = agentId, HostName = hostname };
            }
            VIDEOS_SETTINGS settings = _videosSettings.Clone();
            settings.AgentId = agentId;
            settings.HostName = hostname;
            foreach (VIDEO_SETTINGS video in _videosSettings.Items)
            {
                video.ObtainedAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());
            }

            return settings;
        }
    }
}
