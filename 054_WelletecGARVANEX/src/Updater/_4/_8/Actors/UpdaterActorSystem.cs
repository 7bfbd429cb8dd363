/*
 * Builds and shuts down the updater's Akka.NET actor system. CreateActorSystem parses a HOCON
 * configuration for remote actors listening on all interfaces at port 7185. The address other
 * systems are told to use is this machine's lowercase host name plus domain. It also defines three
 * dispatchers. It then creates the system named "System" and its top actor "Supervisor" on the
 * dispatcher with two dedicated threads. The system is kept in a static property, so Terminate
 * must run after CreateActorSystem.
 */
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater_4_8;
using Akka.Actor;
using Akka.Configuration;
using NLog;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
    public class UpdaterActorSystem
    {
        private LogFactory _logFactory;
        private ILogger _logger;

        /// <summary>
        /// This is null until CreateActorSystem has run. Every instance of this class shares it.
        /// </summary>
        public static ActorSystem UpdaterActSystem { get; private set; }

        public UpdaterActorSystem(LogFactory loggerFactory)
        {
            _logFactory = loggerFactory;
            _logger = _logFactory.GetCurrentClassLogger();
        }

        /// <summary>
        /// The configuration and system are built on a thread-pool thread. The returned task
        /// completes once the supervisor has been created.
        /// </summary>
        public async Task CreateActorSystem() { await Task.Run(() => taskAction()); }

        public async Task Terminate()
        {
            _logger.Info("Уничтожаем систему акторов..");
            // Terminate completes when Akka has shut the system down, including all of its actors.
            await UpdaterActSystem.Terminate();
        }

        #region PRIVATE

        private void taskAction()
        {
            _logger.Info("Создаем систему акторов..");

            var config = ConfigurationFactory.ParseString(@"
                    akka 
                    {
                        actor.provider = remote
                        remote {
                            dot-netty.tcp {
                                maximum-frame-size = 31457280b
                                hostname = 0.0.0.0
                                public-hostname = " + GetMyHostname() + @"
                                port = 7185    
                            }
                        }
                        my-dispatcher {
                            type = Dispatcher
                            throughput = 5
                            throughput-deadline-time = 500ms
                                 
                        }
                        main-dispatcher {
                            type = ForkJoinDispatcher
                            throughput = 5
                            throughput-deadline-time = 500ms
                            dedicated-thread-pool {
                                thread-count = 2
                                threadtype = background
                            }
                        }
                        ping-dispatcher {
                            type = ForkJoinDispatcher
                            throughput = 5
                            throughput-deadline-time = 500ms
                            dedicated-thread-pool {
                                thread-count = 5
                                threadtype = background
                            }
                        }
                    }
                ");
            UpdaterActSystem = ActorSystem.Create("System", config);
            _logger.Info("Создаем супервизор..");
            // The supervisor runs on main-dispatcher, which has two background threads of its own.
            UpdaterActSystem.ActorOf(Props.Create(() => new ActorSytemSupervisor(_logFactory)).WithDispatcher("akka.main-dispatcher"), "Supervisor");
        }

        public static string GetMyHostname()
        {
            var domain = GetUserDomain();
            // An empty domain or "(none)" gives the machine name alone. Otherwise the result is
            // the lowercased host name plus the domain, for example "PC1" and "Corp.Local" give
            // "pc1.corp.local".
            if (string.IsNullOrEmpty(domain) || domain == "(none)")
                return GetMachineName().ToLower();
            return GetMachineName().ToLower() + "." + domain.ToLower();
        }

        public static string GetMachineName()
        {
            return IPGlobalProperties.GetIPGlobalProperties().HostName;
        }

        public static string GetUserDomain()
        {
            return IPGlobalProperties.GetIPGlobalProperties().DomainName;
        }
        #endregion
    }
}
