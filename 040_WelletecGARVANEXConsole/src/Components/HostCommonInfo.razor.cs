/*
 * Shows one host's details in four tabs: installed products, OS parameters, network adapters and
 * video adapters. The cascading host drives it: when a different host arrives, the cached info
 * lists are rebuilt from the session's database engine. A tab's refresh button sends a request to
 * the host agent and registers a waiter. Notifications from MonitorNotificator then clear that
 * waiter, reload the matching list, show a snackbar and re-render. Timeout callbacks from the
 * waiters, and pending-update notifications from WaitingFor, drive the progress spinners shown in
 * the tab headers.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Proto;

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// Routable page and also a child component; the host comes from a cascading value, so without
	/// one every reload leaves the lists empty.
	/// </summary>
	[Route("/console/computers/host/common")]
	public class HostCommonInfo : ComponentPlus
	{
		/// <summary>
		/// Host supplied by the enclosing component; it can be null, and most methods check for
		/// that before doing anything.
		/// </summary>
		[CascadingParameter]
		public HostModel? host { get; set; }

		/// <summary>
		/// Index of the active tab: 0 products, 1 OS parameters, 2 network, 3 video. It controls
		/// which header shows its refresh button and whether ProductTree is rendered at all.
		/// </summary>
		private int ExpandedIndex { get; set; } = 0;
		/// <summary>
		/// Rebuilt in OnParametersSet as the host's full name followed by an availability word in
		/// parentheses.
		/// </summary>
		private string hostInfo { get; set; } = "Информация";

		/// <summary>
		/// Label/value rows for the OS tab, filled by ReloadInfo and read lazily by InfoTable at
		/// render time.
		/// </summary>
		private List<Infa> info = new();
		/// <summary>
		/// Rows for every network adapter in one list; each row carries its adapter number, and
		/// GetNetInfo selects one adapter's rows.
		/// </summary>
		private List<Infa> netInfo = new();
		private List<Infa> videoInfo = new();
		/// <summary>
		/// Adapter numbers (0, 1, 2 …) that the adapter trees turn into nodes; cleared and refilled
		/// together with the matching info list.
		/// </summary>
		private HashSet<int> videoAdapters = new();
		private HashSet<int> netAdapters = new();

		private MudRender? renderInfo;
		private MudRender? renderNetInfo;
		private MudRender? renderVideoInfo;
		private MudRender? renderProductsInfo;
		private MudRender? renderProductsInfoHeader;

		/// <summary>
		/// Starts true and becomes false during the first OnParametersSet that sees a host; until
		/// then that call resets the active tab to 0.
		/// </summary>
		private bool FirstProductTree { get; set; } = true; 
		/// <summary>
		/// Captured reference to the rendered ProductTree, used to make it reload when a soft-info
		/// callback arrives for this host.
		/// </summary>
		private ProductTree? productTree;  

		/// <summary>
		/// Outstanding requests keyed by host id and WAIT_SUBJECT; a waiter's presence decides
		/// spinners, disabled buttons and whether a callback is acted on.
		/// </summary>
		private Waiters waiters = new();

		/// <summary>
		/// Passed as FixedHeader to the OS table and the network adapter tables.
		/// </summary>
		private bool fixed_header = true;

		/// <summary>
		/// Host seen by the previous OnParametersSet; comparing host ids against it avoids
		/// reloading when the same host is passed again.
		/// </summary>
		private HostModel? currentHost { get; set; }

		private const string RefreshIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M17.65 6.35c-1.63-1.63-3.94-2.57-6.48-2.31-3.67.37-6.69 3.35-7.1 7.02C3.52 15.91 7.27 20 12 20c3.19 0 5.93-1.87 7.21-4.56.32-.67-.16-1.44-.9-1.44-.37 0-.72.2-.88.53-1.13 2.43-3.84 3.97-6.8 3.31-2.22-.49-4.01-2.3-4.48-4.52C5.31 9.44 8.26 6 12 6c1.66 0 3.14.69 4.22 1.78l-1.51 1.51c-.63.63-.19 1.71.7 1.71H19c.55 0 1-.45 1-1V6.41c0-.89-1.08-1.34-1.71-.71l-.64.65z\"/>";

		/// <summary>
		/// Raw style block emitted first in the render tree; it sets the tab slider thickness and
		/// colour and the size of the small progress circles.
		/// </summary>
		private const string TabStyles = "<style>\r\n\t.mud-tab-slider.mud-tab-slider-horizontal {\r\n\t\theight: 3px;\r\n\t}\r\n\r\n\t.mud-tab-slider {\r\n\t\tbackground: var(--mud-palette-info);\r\n\t}\r\n\r\n\t.mud-progress-circular.mud-progress-small {\r\n\t\theight: 15px !important;\r\n\t\twidth: 15px !important;\r\n\t}\r\n</style>";

		protected override void OnInitialized()
		{
			// Logger is created here, so handlers that log check it for null.
			logger = loggerFactory.CreateLogger<HostCommonInfo>();

			// Four info-change events share one handler, which tells them apart by the callback
			// type.
			MonitorNotificator.HostGetSysInfoChangeNotify += OnNotificatorNotify;
			MonitorNotificator.HostGetNetInfoChangeNotify += OnNotificatorNotify;
			MonitorNotificator.HostGetVideoInfoChangeNotify += OnNotificatorNotify;
			MonitorNotificator.HostGetInstallationInfoChangeNotify += OnNotificatorNotify;
			MonitorNotificator.SomeNotify += OnSomeNotify;
			// Adding and removing a pending soft-info update both only trigger a refresh of the
			// matching host.
			WaitingFor.AddPendingNotify += OnPendingNotify;
			WaitingFor.RemovePendingNotify += OnPendingNotify;

			base.OnInitialized();
		}


		/// <summary>
		/// Unsubscribes exactly the handlers added in OnInitialized; the two lists must stay in
		/// step, or a disposed component keeps receiving events.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			MonitorNotificator.HostGetSysInfoChangeNotify -= OnNotificatorNotify;
			MonitorNotificator.HostGetNetInfoChangeNotify -= OnNotificatorNotify;
			MonitorNotificator.HostGetVideoInfoChangeNotify -= OnNotificatorNotify;
			MonitorNotificator.HostGetInstallationInfoChangeNotify -= OnNotificatorNotify;
			MonitorNotificator.SomeNotify -= OnSomeNotify;
			WaitingFor.AddPendingNotify -= OnPendingNotify;
			WaitingFor.RemovePendingNotify -= OnPendingNotify;
		}


		/// <summary>
		/// Wraps each adapter number in a tree item with that number as Value; an empty set gives
		/// an empty tree.
		/// </summary>
		public List<TreeItemData<int>> GetTree(IEnumerable<int> items)
		{
			List<TreeItemData<int>> result = new ();
			foreach (var item in items)
			{
				result.Add(new TreeItemData<int>() { Value = item });
			}
			return result;
		}
		protected override void OnParametersSet()
		{
			// With a null host nothing reloads, but currentHost is still set to null below, so the
			// next non-null host always counts as new.
			if (host != null)
			{
				hostInfo = host.HostFullName + " (" + (host.State == HostState.HOST_MONITORING_UNAVAILABLE ? "Недоступен" : "Доступен") + ")";

				if (FirstProductTree)
				{
					ExpandedIndex = 0;
				}

				// Reloads only on the first host or a change of host id. Three of the lists are
				// rebuilt here; the product list is loaded by ProductTree.
				if (currentHost == null || (currentHost != null && currentHost.HostId != host.HostId))
				{
					FirstProductTree = false;

					this.Reload();
					Refresh("", false);
				}
			}

			currentHost = host;
		}
		/// <summary>
		/// True while WaitingFor holds a pending soft-info update for this host; false when there
		/// is no host.
		/// </summary>
		private bool InstalledSoftUpdateProcess()
		{
			if (host != null)
				return WaitingFor.IsPending(host.HostId);
			return false;
		}

		/// <summary>
		/// Drops both kinds of soft-info wait for the host, the WaitingFor entry and the local
		/// waiter, so the products button goes back to its refresh icon.
		/// </summary>
		void NoWait(int hostId)
		{
			WaitingFor.Remove(hostId);
			waiters.WaiterRemove(hostId, WAIT_SUBJECT.HOST_SOFT_INFO);
			Refresh("", false);
		}
		/// <summary>
		/// Handler for MudTabs.ActivePanelIndexChanged; storing the index switches which header
		/// shows its button and whether the product tree is built.
		/// </summary>
		private void OnTabIndex(int index)
		{
			ExpandedIndex = index;
			Refresh("", false);
		}
		private void OnSomeNotify(object? sender, EventArgs eArgs)
		{
		}
		/// <summary>
		/// Waits one second, then reloads the host model from the database and, on success, raises
		/// HOST_UPDATED_INFO through the area manager. Each failure, including a null session, a
		/// null engine or a thrown exception, is only logged with the user name; nothing is
		/// rethrown to callers.
		/// </summary>
		public async void HostUpdate()
		{
			if (host != null)
			{
				await Task.Delay(1000);

				var username = session?.Username ?? "??";

				try
				{
					if (session == null)
					{
						CommonData.LogErrorPlus("HostCommonInfo.HostUpdate(session " + username + ") error: session is null");
					}
					else if (session.pgEngine == null)
					{
						CommonData.LogErrorPlus("HostCommonInfo.HostUpdate(session " + username + ") error: session.pgEngine is null");
					}
					else
					{
						// The result is a tuple: Item1 reports success and Item2 carries the error
						// text that is logged when Item1 is false.
						var result = await host.UpdateFromDBAsync(session.pgEngine);
						if (result.Item1)
						{
							if (session.area != null && session.area.manager != null)
							{
								session.area.manager?.NotifyPlease(null, new DataEventArgs(INTERNAL_EVENT.HOST_UPDATED_INFO, host.HostId, session?.Username ?? "??", false));
							}
							else
							{
								CommonData.LogErrorPlus("HostCommonInfo.HostUpdate(session " + username + ") error: session.area.manager is null");
							}
						}
						else
						{
							CommonData.LogErrorPlus("HostCommonInfo.HostUpdate(session " + username + ").UpdateFromDB error: " + result.Item2);
						}
					}
				}
				catch (Exception ex)
				{
					CommonData.LogErrorPlus("HostCommonInfo.HostUpdate(session " + username + ") error: " + ex.Message);
				}
			}
		}
		private void OnPendingNotify(object? sender, EventArgs eArgs)
		{
			// The sender is expected to be the boxed host id; events for other hosts are ignored.
			if (sender != null && sender is int hostId)
			{
				if (host != null && host.HostId == hostId)
				{
					// The informational snackbar is shown only to Chummy sessions; every session
					// gets the refresh.
					if (session.Chummy)
					{
						Snackbar.Add("Получено уведомление об изменении информации об установленно ПО ПК " + host.HostFullName, Severity.Info);
					}
					Refresh("", false);
				}
			}
		}
		/// <summary>
		/// Handles agent replies. A reply is acted on only if this component has a waiter for that
		/// host and subject, so replies nobody asked for here are ignored. The waiter is removed
		/// before the data is reloaded, which turns the spinner back into the refresh icon.
		/// </summary>
		private void OnNotificatorNotify(object? sender, EventArgs eArgs)
		{
			if (sender != null && sender is CONSOLECALLBACK callBack)
			{
				// Any callback type not listed below, including HostSysInfo, falls back to the
				// HOST_SYS_INFO subject.
				WAIT_SUBJECT subject = WAIT_SUBJECT.HOST_SYS_INFO;
				switch (callBack.Type)
				{
					case ConsoleCallbackType.HostNetInfo:
						subject = WAIT_SUBJECT.HOST_NET_INFO;
						break;
					case ConsoleCallbackType.HostVideoInfo:
						subject = WAIT_SUBJECT.HOST_VIDEO_INFO;
						break;
					case ConsoleCallbackType.HostSoftInfo:
						subject = WAIT_SUBJECT.HOST_SOFT_INFO;
						break;
				}
				if (host != null && waiters.WaitThis(callBack.HostId, subject))
				{
					Waiter waiter = waiters.Get(callBack.HostId, subject);
					// Elapsed time since the request was registered, in milliseconds; for example
					// a waiter started 2.5 seconds earlier gives 2500.
					long time = (long)DateTime.Now.Subtract(waiter.StartTime).TotalMilliseconds;
                    waiters.WaiterRemove(callBack.HostId, subject);
					string prefix = "";
					// A reply for another host gets a prefix naming that host, and no data is
					// reloaded, because only the displayed host's lists live here.
					if (callBack.HostId != host.HostId)
					{
						prefix = "Ответ по ПК " + session.area.hostList.GetHostName(callBack.HostId) + ": ";
					}

					// Sets the snackbar position for the shared snackbar configuration, not just
					// for this message.
					Snackbar.Configuration.PositionClass = "mud-snackbar-location-top-right";

					var infa = "";
					try
					{
						// Each case reloads its own list from the database and starts HostUpdate.
						// For soft info, ProductTree is reloaded instead, and only if it is
						// currently rendered.
						switch (callBack.Type)
						{
							case ConsoleCallbackType.HostSysInfo:
								infa = "о системе";
								if (callBack.HostId == host.HostId)
								{
									ReloadInfo();
									HostUpdate();
								}
								break;
							case ConsoleCallbackType.HostNetInfo:
								infa = "о сетевом окружении";
								if (callBack.HostId == host.HostId)
								{
									ReloadNetInfo();
									HostUpdate();
								}
								break;
							case ConsoleCallbackType.HostVideoInfo:
								infa = "о видеокарте";
								if (callBack.HostId == host.HostId)
								{
									ReloadVideoInfo();
									HostUpdate();
								}
								break;
							case ConsoleCallbackType.HostSoftInfo:
								infa = "об установленных продуктах";
								if (callBack.HostId == host.HostId)
								{
									HostUpdate();
									productTree?.Reload(host);
								}
								break;
						}
					}
					catch (Exception ex)
					{
						if (logger != null)
							CommonData.LogError(logger, $"HostCommonInfo.OnNotificatorNotify({infa}) error : {ex.Message}\n{ex.StackTrace}");
					}

					string message = $"{prefix}Информация {infa} обновлена";
					// Only the products request reports its duration, formatted by MsecTime from
					// the milliseconds computed above.
					if (subject == WAIT_SUBJECT.HOST_SOFT_INFO)
						message += $"({time.MsecTime()})";

					Snackbar.Add(message, Severity.Success,
					new Action<SnackbarOptions>((config) =>
						{
							config.Icon = "<path d=\"M0 0h24v24H0V0zm0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M16.59 7.58L10 14.17l-3.59-3.58L5 12l5 5 8-8zM12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8s3.58-8 8-8 8 3.58 8 8-3.58 8-8 8z\"/>";
							config.IconColor = Color.Info;
							config.IconSize = Size.Large;
						}
					));

					Refresh("", false);
				}
			}
			else
			{
				// Reached when the sender is null or is not a CONSOLECALLBACK; the type name is
				// logged, and Chummy sessions also see it as an error snackbar.
				if (logger != null)
					CommonData.LogError(logger, $"HostCommonInfo.OnNotificatorNotify sender is null OR sender.Type IS NOT CONSOLECALLBACK!!! ({sender?.GetType().ToString()})");
				if (session.Chummy)
					Snackbar.Add($"OnNotificatorNotify: sender is null OR sender.Type IS NOT CONSOLECALLBACK!!! ({sender?.GetType().ToString()})",
						Severity.Error);
			}
		}

		/// <summary>
		/// Rows of one video adapter, in the order ReloadVideoInfo added them; an unknown number
		/// gives an empty list.
		/// </summary>
		private List<Infa> GetVideoInfo(int adapterNum)
		{
			return videoInfo.Where(i => i.SetNum == adapterNum).ToList();
		}
		private List<Infa> GetNetInfo(int adapterNum)
		{
			return netInfo.Where(i => i.SetNum == adapterNum).ToList();
		}

		/// <summary>
		/// Early warning for a slow reply. It keeps the waiter, so the later full timeout or the
		/// reply can still arrive, and it warns only when the waiting host is the one shown.
		/// </summary>
		void OnShortTimeout(int hostId, WAIT_SUBJECT subject)
		{
			if (host != null)
			{
				if (waiters.WaitThis(hostId, subject))
				{
					string hostFullName = "";
					if (host.HostId == hostId)
					{
						hostFullName = host.HostName;
						Snackbar.Add("Пока не ответил " + hostFullName + ". Ожидание...", Severity.Warning);
						Refresh("", false);
					}
				}
			}
		}

		/// <summary>
		/// Final timeout: removes the waiter so the button is enabled again. For the shown host it
		/// re-reads the host through the dispatcher; for another host it only looks up that host's
		/// name for the warning.
		/// </summary>
		void OnTimeout(int hostId, WAIT_SUBJECT subject)
		{
			if (host != null)
			{
				if (waiters.WaitThis(hostId, subject))
				{
					waiters.WaiterRemove(hostId, subject);
					string hostFullName = "";
					if (host.HostId == hostId)
					{
						hostFullName = host.HostName;
						// Runs HostUpdate and Refresh through InvokeAsync, so they execute in the
						// component's synchronization context. Every subject case does the same
						// Refresh.
						InvokeAsync(new Action(() =>
						{
							HostUpdate();
							switch (subject)
							{
								case WAIT_SUBJECT.HOST_SYS_INFO:
									Refresh("", false);
									break;
								case WAIT_SUBJECT.HOST_NET_INFO:
									Refresh("", false);
									break;
								case WAIT_SUBJECT.HOST_VIDEO_INFO:
									Refresh("", false);
									break;
								case WAIT_SUBJECT.HOST_SOFT_INFO:
									Refresh("", false);
									break;
								case WAIT_SUBJECT.HOST_GET_PRODUCTLIST:
									Refresh("", false);
									break;

							}

						}));
					}
					else
					{
						hostFullName = session.area.hostList.GetHostName(hostId);
					}

					Snackbar.Add("Не отвечает " + hostFullName, Severity.Warning);
					Refresh("", false);
				}
			}
		}
		/// <summary>
		/// Handles a refresh button click. If a soft-info wait or a pending WaitingFor update
		/// already exists for the host, the click cancels it via NoWait, whichever subject was
		/// clicked. Otherwise it sends a SIMPLE_TASK for the subject to the agent at the host's
		/// full name on port 7181 and registers a waiter whose reply is handled in
		/// OnNotificatorNotify.
		/// </summary>
		private void UpdateHostInfo(WAIT_SUBJECT subject)
		{
			if (host != null)
			{
				if (waiters.WaitThis(host.HostId, WAIT_SUBJECT.HOST_SOFT_INFO)
					|| InstalledSoftUpdateProcess())
				{
					NoWait(host.HostId);
				}
				else
				{
					// Value given to WaiterAdd: 15 for the first three subjects and 300 for soft
					// info. Subjects outside the four cases return before any waiter is added or
					// Refresh is called.
					int msec = 15;


					string ipAddress = host.HostFullName;

					CommonData.LogInfo(logger, $"Запрос {subject.ToName()} отправляется {ipAddress}:7181");
					switch (subject)
					{
						case WAIT_SUBJECT.HOST_SYS_INFO:
							Program._console.Send(PID.FromAddress(ipAddress + ":7181", "$1/AgentMessageDispather"), new SIMPLE_TASK { Type = CommandType.HostSysInfo });
							break;
						case WAIT_SUBJECT.HOST_NET_INFO:
							Program._console.Send(PID.FromAddress(ipAddress + ":7181", "$1/AgentMessageDispather"), new SIMPLE_TASK { Type = CommandType.HostNetInfo });
							break;
						case WAIT_SUBJECT.HOST_VIDEO_INFO:
							Program._console.Send(PID.FromAddress(ipAddress + ":7181", "$1/AgentMessageDispather"), new SIMPLE_TASK { Type = CommandType.HostVideoInfo });
							break;
						case WAIT_SUBJECT.HOST_SOFT_INFO:
							Program._console.Send(PID.FromAddress(ipAddress + ":7181", "$1/AgentMessageDispather"), new SIMPLE_TASK { Type = CommandType.HostSoftInfo });
							msec = 300;
							break;
						default:
							return;
					}
					if (logger != null)
						CommonData.LogInfo(logger, $"Отправлен запрос SIMPLE_TASK {subject.ToName()} по адресу {host.HostFullName}:7181");

					// Only the soft-info request also gets the extra 60 argument and the
					// OnShortTimeout callback for an intermediate warning.
					if (subject == WAIT_SUBJECT.HOST_SOFT_INFO)
						waiters.WaiterAdd(host.HostId, subject, msec, OnTimeout, 60, OnShortTimeout);
					else
						waiters.WaiterAdd(host.HostId, subject, msec, OnTimeout);
				}
				Refresh("", false);
			}
		}
		/// <summary>
		/// Rebuilds the OS, network and video lists; the product list is not included because
		/// ProductTree loads it.
		/// </summary>
		public void Reload()
		{
			ReloadInfo();
			ReloadNetInfo();
			ReloadVideoInfo();
		}
		/// <summary>
		/// Builds the OS table from the first row of GetSystemInfo, reading fixed column positions,
		/// so a change in that row's column order moves values under the wrong labels. Without a
		/// host the list stays empty. A host with no row still gets the computer-name row.
		/// </summary>
		public void ReloadInfo()
		{
			info.Clear();
			if (host != null)
			{
				string version = "";
				var r = session.pgEngine.GetSystemInfo(host.HostId);
				if (r != null && r.Count > 0)
				{
					object[] ii = r[0];

					// Agent version, read from column 27; it is only used as a suffix on the name
					// row inserted at the end.
					version = ii[27].DBString("");

					info.Add(new Infa("Наименование OC", ii[2].DBString("")));
					// The internal host id row is shown only in development or to Chummy sessions.
					if (workSpace.IsDevelopment || session.Chummy)
					{
						info.Add(new Infa("ID", host.HostId.ToString()));
					}
					info.Add(new Infa("AgentId", host.AgentId));
					info.Add(new Infa("Версия ОС", ii[3].DBString("")));
					// Column 5 equal to 1 means 64-bit; any other value is shown as 32-bit.
					info.Add(new Infa("Разрядность", ii[5].DBInt() == 1 ? "64-х разрядная" : "32-х разрядная"));
					info.Add(new Infa("Роль", ((SystemConfiguration)Convert.ToInt32(ii[4])).ToName()));
					info.Add(new Infa("Язык", ii[6].DBString()));
					info.Add(new Infa("Предотвращение выполнения данных (DEP)", ((DepPolicy)ii[7].DBInt()).ToName()));
					info.Add(new Infa("Контроль учетных записей пользователей (UAC)", ii[8].DBInt() == 1 ? "Включено" : "Выключено"));
					info.Add(new Infa("Число процессоров", ii[9].DBString("")));
					info.Add(new Infa("Число ядер процессоров", ii[10].DBString("")));
					// Column 11 is divided by 1024 and shown with one decimal, so 3072 gives "3.0
					// GHz".
					info.Add(new Infa("Частота процессора", string.Format("{0:n1} GHz", ii[11].DBInt() / 1024.0)));
					info.Add(new Infa("Оперативная память", ii[12].DBLong().BytesTo()));
					// Windows hosts show drive letters, disk types and the desktop runtime. Linux
					// hosts show only column 15, and only when it is above zero.
					if (!host.Linux)
					{
						info.Add(new Infa("Буква системного диска", ii[13].DBString("")));
						info.Add(new Infa("Тип системного диска", ii[14].DBLong() == 1 ? "SSD" : "HDD"));
						info.Add(new Infa("Свободно на системном диске", ii[15].DBLong().BytesTo()));
						info.Add(new Infa("Буква рекомендуемого для установки диска", ii[16].DBString("")));
						info.Add(new Infa("Свободно на рекомендуемом диске", ii[17].DBLong().BytesTo()));
						info.Add(new Infa("Версия Windows Desktop", ii[22].DBString("")));
					}
					else
					{
						var space = ii[15].DBLong();
						if (space > 0)
						{
							info.Add(new Infa("Свободно на диске", space.BytesTo()));
						}

					}
					info.Add(new Infa("Версия .NET Framework", ii[18].DBString("")));
					info.Add(new Infa("Версия .NET Core", ii[21].DBString("")));
					info.Add(new Infa("Версия ASP.NET Core", ii[20].DBString("")));
					info.Add(new Infa("Дата и время обновления данных", ii[19].DBDate().ToString()));

					if (host.Linux)
					{
						info.Add(new Infa("Тип установочного пакета", host.LinuxPacket.ToName()));
					}

					info.Add(new Infa("Последний авторизованный пользователь", ii[0].DBString("")));

					info.Add(new Infa("Информация о модулях ЦОК", ii[25].DBString("")));
					info.Add(new Infa("Конфликты версий модулей ЦОК", ii[26].DBString("")));
				}

				// Insert at index 0 keeps the name row first, even though it is added last. An
				// empty version adds no suffix; otherwise the version follows the name in
				// parentheses.
				version = string.IsNullOrEmpty(version) ? "" : " (Версия агента " + version + ")";
				info.Insert(0, new Infa("Название ПК", host.HostFullName + version));
			}
		}
		/// <summary>
		/// Turns each GetNetInfo row into a block of rows for one adapter, numbered from 0 in
		/// result order. The column map below gives the meaning of each index used.
		/// </summary>
		public void ReloadNetInfo()
		{
			netInfo.Clear();
			netAdapters.Clear();
			if (host != null)
			{
				var r = session.pgEngine.GetNetInfo(host.HostId);
				if (r != null && r.Count() > 0)
				{
					int adapterNum = 0;

					//0 host_id
					//1 connected_to
					//2 login_time
					//3 ip_address
					//4 ip_subnet
					//5 gateway
					//6 ip_dhcp_enabled
					//7 ip_dhcp_server
					//8 ip_dhcp_obtained_date
					//9 ip_dhcp_expires_date
					//10 dns_server_0
					//11 dns_server_1
					//12 wins_server
					//13 netbios_over_tcpip_enabled
					//14 update_time
					//15 adapter_name
					//16 adapter_availability
					//17 adapter_speed
					//18 adapter_bandwidth
					//19 adapter_mac

					foreach (var item in r)
					{

						netAdapters.Add(adapterNum);
						netInfo.Add(new Infa("Имя", item[15].ToString(), adapterNum));
						netInfo.Add(new Infa("IP-адрес", item[3].ToString(), adapterNum));
						netInfo.Add(new Infa("Маска подсети", item[4].ToString(), adapterNum));
						netInfo.Add(new Infa("Скорость сетевого адаптера", item[17].DBLong().NetworkSpeedView(), adapterNum));
						netInfo.Add(new Infa("Ширина полосы пропускания", item[18].DBLong().NetworkSpeedView(), adapterNum));
						netInfo.Add(new Infa("MAC-адрес", item[19].DBString(), adapterNum));
						// Status -1 means undetermined. Other codes are named with the Linux
						// interface-status enum on Linux hosts and with the Windows
						// connection-status enum otherwise.
						int status = item[16].DBInt();
						if (status == -1)
							netInfo.Add(new Infa("Статус подключения", "Не определен", adapterNum));
						else
							netInfo.Add(new Infa("Статус подключения", host.Linux ? ((NetworkInterfaceOperationalStatus)status).ToName() : ((NetConnectionStatus)status).ToName(), adapterNum));
						netInfo.Add(new Infa("Основной шлюз", item[5].ToString(), adapterNum));
						netInfo.Add(new Infa("Первичный DNS сервер", item[10].ToString(), adapterNum));
						netInfo.Add(new Infa("Вторичный DNS сервер", item[11].ToString(), adapterNum));

						netInfo.Add(new Infa("WINS сервер", item[12].ToString(), adapterNum));
						netInfo.Add(new Infa("DHCP сервер", item[7].ToString(), adapterNum));
						// Database nulls are detected by the value's type name, and the lease
						// dates then show a no-data text instead of failing in Convert.ToDateTime.
						netInfo.Add(new Infa("IP-адрес выдан", item[8].GetType().Name.Equals("DBNull") ? "<Нет данных>" : Convert.ToDateTime(item[8]).ToString(), adapterNum));
						netInfo.Add(new Infa("IP-адрес действителен до", item[9].GetType().Name.Equals("DBNull") ? "<Нет данных>" : Convert.ToDateTime(item[9]).ToString(), adapterNum));
						netInfo.Add(new Infa("Вход произведен на", item[2].ToString(), adapterNum));
						netInfo.Add(new Infa("NetBIOS через TCP/IP", Convert.ToInt32(item[13]) == 1 ? "Включено" : "Выключено", adapterNum));
						netInfo.Add(new Infa("Дата и время обновления данных", Convert.ToDateTime(item[14]).ToString(), adapterNum));

						adapterNum++;
					}
				}
			}
		}
		/// <summary>
		/// Builds one block of rows per GetVideoInfo row, numbered from 0 like the network
		/// adapters; columns 5, 6, 15 and 16 are numeric codes shown through their enum names.
		/// </summary>
		public void ReloadVideoInfo()
		{
			videoInfo.Clear();
			videoAdapters.Clear();
			if (host != null)
			{
				var r = session.pgEngine.GetVideoInfo(host.HostId);
				if (r != null && r.Count() > 0)
				{
					int adapterNum = 0;

					foreach (var item in r)
					{
						videoAdapters.Add(adapterNum);
						videoInfo.Add(new Infa("Имя", item[14].ToString(), adapterNum));
						videoInfo.Add(new Infa("Архитектура", ((VideoArchitecture)Convert.ToInt32(item[15])).ToName(), adapterNum));
						videoInfo.Add(new Infa("Состояние", ((VideoAvailability)Convert.ToInt32(item[5])).ToName(), adapterNum));
						videoInfo.Add(new Infa("Ошибки конфигурации", ((VideoConfigManagerErrorCode)Convert.ToInt32(item[6])).ToName(), adapterNum));
						// Columns 8 and 9 form the resolution, so 1920 and 1080 give "1920x1080".
						videoInfo.Add(new Infa("Текущее разрешение", $"{item[8]}x{item[9]}", adapterNum));
						videoInfo.Add(new Infa("Оперативная память", Convert.ToInt64(item[4]).BytesTo(), adapterNum));
						videoInfo.Add(new Infa("Тип оперативной памяти", ((VideoMemoryType)Convert.ToInt32(item[16])).ToName(), adapterNum));
						// Column 11 is cast directly to DateTime and shown as day.month.year after
						// the driver version.
						videoInfo.Add(new Infa("Версия драйвера", item[12].ToString() + " от " + ((DateTime)item[11]).ToString("dd.MM.yyyy"), adapterNum));
						// Each comma in the file list becomes a comma followed by two spaces, so
						// "a.dll,b.dll" shows as "a.dll,  b.dll".
						videoInfo.Add(new Infa("Инсталлированные файлы драйвера", item[13].DBString("").Replace(",", ",  "), adapterNum));

						adapterNum++;
					}
				}
			}
		}

		/// <summary>
		/// Builds the page by hand with a RenderTreeBuilder; the sequence numbers are fixed
		/// constants, so keep each one unique within its builder when adding elements.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.AddMarkupContent(0, TabStyles);
			builder.OpenComponent<MudItem>(1);
			builder.AddComponentParameter(2, "Class", "d-flex flex-wrap align-content-center pb-5");
			builder.AddComponentParameter(3, "Style", "width:100%;");
			builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildTabs);
			builder.CloseComponent();
		}

		private void BuildTabs(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTabs>(0);
			builder.AddComponentParameter(1, "Elevation", 1);
			builder.AddComponentParameter(2, "Centered", true);
			// Tab switches are reported to OnTabIndex, which keeps ExpandedIndex in step with the
			// visible panel.
			builder.AddComponentParameter(3, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, OnTabIndex));
			builder.AddComponentParameter(4, "Style", "width:100%;z-index:200;padding-top:1px;");
			builder.AddComponentParameter(5, "Rounded", false);
			builder.AddComponentParameter(6, "class", "custom-tabs custom");
			builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildTabPanels);
			builder.CloseComponent();
		}

		/// <summary>
		/// Panel order defines the ExpandedIndex values used everywhere else: products 0, OS 1,
		/// network 2, video 3. Each header shows its refresh button only while its own panel is
		/// active.
		/// </summary>
		private void BuildTabPanels(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTabPanel>(0);
			builder.AddComponentParameter(1, "Style", "width:233px; white-space:nowrap;text-transform:none;");
			builder.AddComponentParameter(2, "BadgeColor", Color.Info);
			builder.AddComponentParameter(3, "class", "custom-tabs");
			builder.AddAttribute(4, "TabContent", TabHeader("Установленные программы", "mr-1 align-content-center",
				() => ExpandedIndex == 0 && host != null, BuildProductsRefreshButton));
			builder.AddAttribute(5, "ChildContent", ContentArea("height:calc(50vh + 111px);", BuildProductTree));
			builder.CloseComponent();

			builder.OpenComponent<MudTabPanel>(6);
			builder.AddComponentParameter(7, "Style", "white-space:nowrap;text-transform:none;max-height: 40px !important;");
			builder.AddComponentParameter(8, "BadgeColor", Color.Info);
			builder.AddComponentParameter(9, "class", "custom-tabs");
			builder.AddAttribute(10, "TabContent", TabHeader("Параметры ОС", "mr-2 align-content-center",
				() => ExpandedIndex == 1, RefreshButton(WAIT_SUBJECT.HOST_SYS_INFO, true)));
			builder.AddAttribute(11, "ChildContent", ContentArea("height:calc(50vh + 111px); overflow-y:auto;",
				InfoTable(() => info, true, true, fixed_header, 0)));
			builder.CloseComponent();

			builder.OpenComponent<MudTabPanel>(12);
			builder.AddComponentParameter(13, "Text", "Сеть");
			builder.AddComponentParameter(14, "Style", "white-space:nowrap;text-transform:none;");
			builder.AddComponentParameter(15, "BadgeColor", Color.Info);
			builder.AddComponentParameter(16, "class", "custom-tabs");
			builder.AddAttribute(17, "TabContent", TabHeader("Сеть", "mr-2 align-content-center",
				() => ExpandedIndex == 2, RefreshButton(WAIT_SUBJECT.HOST_NET_INFO, false)));
			builder.AddAttribute(18, "ChildContent", ContentArea("height:calc(50vh + 111px); overflow-y:auto;",
				AdapterTree(netAdapters, false, false, "Сетевое соединение ", GetNetInfo, fixed_header)));
			builder.CloseComponent();

			builder.OpenComponent<MudTabPanel>(19);
			builder.AddComponentParameter(20, "Style", "white-space:nowrap;text-transform:none;");
			builder.AddComponentParameter(21, "BadgeColor", Color.Info);
			builder.AddComponentParameter(22, "class", "custom-tabs");
			builder.AddAttribute(23, "TabContent", TabHeader("Видео", "mr-2 align-content-center",
				() => ExpandedIndex == 3, RefreshButton(WAIT_SUBJECT.HOST_VIDEO_INFO, true)));
			builder.AddAttribute(24, "ChildContent", ContentArea("height:calc(50vh + 111px); overflow-y:auto;", BuildVideoContent));
			builder.CloseComponent();
		}

		/// <summary>
		/// Header fragment. showButton is evaluated on every render, so the button appears or
		/// disappears as the active tab or host changes.
		/// </summary>
		private static RenderFragment TabHeader(string title, string textClass, Func<bool> showButton, RenderFragment button) => builder =>
		{
			builder.OpenComponent<MudStack>(0);
			builder.AddComponentParameter(1, "Row", true);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudText>(0);
				stack.AddComponentParameter(1, "Typo", Typo.subtitle2);
				stack.AddComponentParameter(2, "Class", textClass);
				stack.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, title)));
				stack.CloseComponent();
				if (showButton())
					stack.AddContent(4, button);
			}));
			builder.CloseComponent();
		};

		private static RenderFragment ContentArea(string style, RenderFragment content) => builder =>
		{
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "Style", style);
			builder.AddAttribute(3, "ChildContent", content);
			builder.CloseComponent();
		};

		private static RenderFragment Tooltip(string text, RenderFragment content) => builder =>
		{
			builder.OpenComponent<MudTooltip>(0);
			builder.AddComponentParameter(1, "Text", text);
			builder.AddAttribute(2, "ChildContent", content);
			builder.CloseComponent();
		};

		/// <summary>
		/// Shared small indeterminate spinner used by every refresh button while a request is
		/// outstanding.
		/// </summary>
		private static readonly RenderFragment Progress = builder =>
		{
			builder.OpenComponent<MudProgressCircular>(0);
			builder.AddComponentParameter(1, "Class", "mt-1");
			builder.AddComponentParameter(2, "Size", Size.Small);
			builder.AddComponentParameter(3, "Color", Color.Default);
			builder.AddComponentParameter(4, "Indeterminate", true);
			builder.CloseComponent();
		};

		private static readonly RenderFragment RefreshIconContent = builder =>
		{
			builder.OpenComponent<MudIcon>(0);
			builder.AddComponentParameter(1, "Icon", RefreshIcon);
			builder.AddComponentParameter(2, "Color", Color.Info);
			builder.AddComponentParameter(3, "Title", "Обновить");
			builder.CloseComponent();
		};

		/// <summary>
		/// Products button with three states: a spinner while this component's soft-info waiter
		/// exists, a spinner with a different tooltip while WaitingFor reports a pending update,
		/// and otherwise the refresh icon. A click in either waiting state cancels the wait through
		/// UpdateHostInfo.
		/// </summary>
		private void BuildProductsRefreshButton(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTooltip>(0);
			builder.AddComponentParameter(1, "Text", "Обновить информацию");
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltip =>
			{
				tooltip.OpenComponent<MudButton>(0);
				tooltip.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => UpdateHostInfo(WAIT_SUBJECT.HOST_SOFT_INFO)));
				tooltip.AddComponentParameter(2, "Variant", Variant.Text);
				tooltip.AddComponentParameter(3, "Color", Color.Transparent);
				tooltip.AddComponentParameter(4, "Size", Size.Small);
				tooltip.AddAttribute(5, "ChildContent", (RenderFragment)(button =>
				{
					if (waiters.WaitThis(host!.HostId, WAIT_SUBJECT.HOST_SOFT_INFO))
						button.AddContent(0, Tooltip("Обновление..", Progress));
					else if (InstalledSoftUpdateProcess())
						button.AddContent(1, Tooltip("Было получено уведомление об изменении установленного ПО. Ожидаем пакет нформации...", Progress));
					else
						button.AddContent(2, RefreshIconContent);
				}));
				tooltip.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Generic refresh button for one subject. It is disabled while that subject has a waiter,
		/// and host id 0 is used when there is no host. withTooltip only decides whether the
		/// spinner gets a tooltip.
		/// </summary>
		private RenderFragment RefreshButton(WAIT_SUBJECT subject, bool withTooltip) => builder =>
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddComponentParameter(1, "Disabled", waiters.WaitThis(host?.HostId ?? 0, subject));
			builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => UpdateHostInfo(subject)));
			builder.AddComponentParameter(3, "Variant", Variant.Text);
			builder.AddComponentParameter(4, "Color", Color.Transparent);
			builder.AddComponentParameter(5, "Size", Size.Small);
			builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
			{
				if (waiters.WaitThis(host?.HostId ?? 0, subject))
				{
					if (withTooltip)
						content.AddContent(0, Tooltip("Обновление..", Progress));
					else
						content.AddContent(1, Progress);
				}
				else
					content.AddContent(2, RefreshIconContent);
			}));
			builder.CloseComponent();
		};

		/// <summary>
		/// ProductTree exists only while the products tab is active, and the reference captured
		/// here is what OnNotificatorNotify reloads.
		/// </summary>
		private void BuildProductTree(RenderTreeBuilder builder)
		{
			if (ExpandedIndex == 0)
			{
				builder.OpenComponent<ProductTree>(0);
				builder.AddComponentParameter(1, "host", host);
				builder.AddComponentParameter(2, "FirstOpened", FirstProductTree);
				builder.AddComponentReferenceCapture(3, value => productTree = (ProductTree)value);
				builder.CloseComponent();
			}
		}

		/// <summary>
		/// Wraps the video tree in a MudRender whose reference is kept in renderVideoInfo; this
		/// tree always uses a fixed table header.
		/// </summary>
		private void BuildVideoContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudRender>(0);
			builder.AddAttribute(1, "ChildContent", AdapterTree(videoAdapters, true, true, "Видеоадаптер ", GetVideoInfo, true));
			builder.AddComponentReferenceCapture(2, value => renderVideoInfo = (MudRender)value);
			builder.CloseComponent();
		}

		/// <summary>
		/// One always-expanded node per adapter number, captioned with the number plus one, so
		/// adapter 0 shows as 1. Under each caption, rows(adapter) is read at render time into a
		/// table. bindValue controls whether the node gets the adapter number as its Value.
		/// </summary>
		private RenderFragment AdapterTree(HashSet<int> adapters, bool expandOnClick, bool bindValue, string caption, Func<int, List<Infa>> rows, bool fixedHeader) => builder =>
		{
			builder.OpenComponent<MudTreeView<int>>(0);
			builder.AddComponentParameter(1, "Items", GetTree(adapters));
			builder.AddComponentParameter(2, "ExpandOnClick", expandOnClick);
			builder.AddComponentParameter(3, "Dense", true);
			builder.AddComponentParameter(4, "Color", Color.Transparent);
			builder.AddComponentParameter(5, "ReadOnly", true);
			builder.AddAttribute(6, "ItemTemplate", (RenderFragment<TreeItemData<int>>)(item => node =>
			{
				int adapter = item.Value;
				node.OpenComponent<MudTreeViewItem<int>>(0);
				if (bindValue)
					node.AddComponentParameter(1, "Value", adapter);
				node.AddComponentParameter(2, "Expanded", true);
				node.AddAttribute(3, "Content", (RenderFragment)(content =>
				{
					content.OpenComponent<MudItem>(0);
					content.AddComponentParameter(1, "xs", 12);
					content.AddComponentParameter(2, "Class", "pr-5 pt-1");
					content.AddAttribute(3, "ChildContent", (RenderFragment)(cell =>
					{
						cell.OpenComponent<MudText>(0);
						cell.AddComponentParameter(1, "Typo", Typo.subtitle2);
						cell.AddComponentParameter(2, "Class", "pa-2 ml-3");
						cell.AddAttribute(3, "ChildContent", (RenderFragment)(text =>
						{
							text.AddContent(0, caption);
							text.AddContent(1, adapter + 1);
						}));
						cell.CloseComponent();
						cell.AddContent(4, InfoTable(() => rows(adapter), false, false, fixedHeader, 1));
					}));
					content.CloseComponent();
				}));
				node.CloseComponent();
			}));
			builder.CloseComponent();
		};

		/// <summary>
		/// Two-column table with 40/60 widths, one row per Infa showing PropName and PropValue.
		/// items is invoked when the fragment renders, so the latest list contents are shown.
		/// </summary>
		private static RenderFragment InfoTable(Func<List<Infa>> items, bool bordered, bool striped, bool fixedHeader, int elevation) => builder =>
		{
			builder.OpenComponent<MudTable<Infa>>(0);
			builder.AddComponentParameter(1, "Items", items());
			builder.AddComponentParameter(2, "Hover", true);
			builder.AddComponentParameter(3, "Bordered", bordered);
			builder.AddComponentParameter(4, "Dense", true);
			builder.AddComponentParameter(5, "Striped", striped);
			builder.AddComponentParameter(6, "FixedHeader", fixedHeader);
			builder.AddComponentParameter(7, "Style", "overflow-x: auto;");
			builder.AddComponentParameter(8, "Elevation", elevation);
			builder.AddAttribute(9, "ColGroup", (RenderFragment)(cols =>
				cols.AddMarkupContent(0, "<col style=\"width: 40%;\">\r\n<col style=\"width: 60%;\">")));
			builder.AddAttribute(10, "RowTemplate", (RenderFragment<Infa>)(row => cells =>
			{
				cells.OpenComponent<MudTd>(0);
				cells.AddAttribute(1, "ChildContent", (RenderFragment)(td => td.AddContent(0, row.PropName)));
				cells.CloseComponent();
				cells.OpenComponent<MudTd>(2);
				cells.AddAttribute(3, "ChildContent", (RenderFragment)(td => td.AddContent(0, row.PropValue)));
				cells.CloseComponent();
			}));
			builder.CloseComponent();
		};

	}
}
