/*
 * Holds the state and one layout method for the TaskLauncher Blazor component; CS8618 is disabled
 * so that non-nullable members can be left unset by the constructor. Injected services, busy
 * flags, semaphores, timers and table paging settings are kept here. GetDetailsPanelContent uses
 * these fields to build the details panel: breadcrumbs from _items, a fixed-width filter column
 * bound to the current job, the hosts list, and an optional host-info drawer. The small async
 * helpers pass the shared job, session.pgEngine and core to their collaborators.
 */
#pragma warning disable CS8618
namespace Welletec.GARVANEX.Console.Components
{
	using Microsoft.AspNetCore.Components;
	using System;
	using MudBlazor;
	using System.Collections.Generic;
	using Welletec.GARVANEX.Console.ConsoleCommon;
	using Npgsql;
	using Welletec.GARVANEX.Console.Data;
	using Microsoft.JSInterop;
	using System.Linq.Expressions;
	using System.Text.Json;
	using Npgsql.Replication.PgOutput.Messages;
	using Microsoft.AspNetCore.Components.Rendering;
	using Welletec.GARVANEX.Common.REGULATOR;
	using System.ComponentModel.DataAnnotations;
	using Microsoft.Extensions.Logging;
	using System.Collections.Concurrent;
	using Welletec.GARVANEX.Common;
	using System.Windows;
	using MudBlazor.Services;
	using System.Runtime.ConstrainedExecution;
	using NLog;

	public partial class TaskLauncher : ComponentPlus, IDisposable
	{
		/// <summary>
		/// Blazor's dependency injection sets these properties before the lifecycle methods run;
		/// the null initializers only give them a starting value.
		/// </summary>
		[Inject]
		private JavaScriptService JsService { get; set; } = null;

		[Inject]
		private NavigationManager navigator { get; set; } = null;
		[Inject]
		LinRepositoryService linRepoSrv { get; set; } = null;
		[Inject]
		WinRepositoryService winRepoSrv { get; set; } = null;
		[Inject]
		private IHostMonitoring hostMonitorService { get; set; } = null;
		[Inject]
		private IDialogService DialogService { get; set; } = null;

		private bool Processing { get; set; } = false;
		private string ProcessInfo { get; set; } = "";
		/// <summary>
		/// Created with a maximum count of 1, so a Release beyond one holder throws
		/// SemaphoreFullException instead of letting a second caller in.
		/// </summary>
		private readonly SemaphoreSlim refreshSemaphore = new SemaphoreSlim(1, 1);
		LauncherData selData { get; set; } = null;

		SemaphorePool _semaphorePool = new SemaphorePool(10);

		public DateTime SomeTime = default(DateTime);
		/// <summary>
		/// MinValue is earlier than any real timestamp, so comparisons against it treat the last
		/// reload as long ago.
		/// </summary>
		DateTime _reloadJobLastTime = DateTime.MinValue;

		bool OnJobEventSubscribed { get; set; } = false;
		List<HostModel> Items = new List<HostModel>();
		/// <summary>
		/// These three are created with an initial count of 1 but no maximum, so an extra Release
		/// raises the count to 2 and lets two holders in at once.
		/// </summary>
		SemaphoreSlim _getItemsSemaphore = new SemaphoreSlim(1);
		SemaphoreSlim _agentsCallSemaphore = new SemaphoreSlim(1);
		SemaphoreSlim _hostListChangedSemaphore = new SemaphoreSlim(1);
		bool OccupyHostsAuto { get; set; } = false;
		bool ParseJobProcessing { get; set; } = false;

		private bool GameOver = false;
		private bool SavedJob { get; set; } = false;
		List<int> answers = new List<int>();
		#region job
		private ICollection<object> chipSetImmediatelyValues = new List<object>();
		/// <summary>
		/// Nullable start time, initialised to 45 minutes (0 hours, 45 minutes, 0 seconds).
		/// </summary>
		private TimeSpan? startTime = new TimeSpan(00, 45, 00);
		private bool TaskCoreReload { get; set; } = false;
		private bool HostInfoVisible { get; set; } = false;

		#endregion
		object getSysInfoTimerLock = new object();
		private bool BigValidationStarted { get; set; } = false;
		public TaskLauncher()
		{
		}
		/// <summary>
		/// Opens a connection tagged "Task.Autosave" and passes it to JustSaveAsync; the using
		/// block disposes the connection once the save finishes or throws.
		/// </summary>
		private async Task AutosaveOnSelectCommandType()
		{
			using (var con = await session.pgEngine.GetConnectionAsync("Task.Autosave"))
				await JustSaveAsync(true, con, false, "OnSelectCommandType");

		}
		List<OSType> OSTypes = new List<OSType>();

		/// <summary>
		/// Refreshes the installed products held by selData for the current job through the
		/// session's database engine; selData must be set first or this throws.
		/// </summary>
		private async Task LoadInstalledProducts()
		{
			await selData.GetInstalledProducts(job, session.pgEngine);
		}

		/// <summary>
		/// Returns core's task directly without an async state machine, so an exception thrown
		/// synchronously by Validate surfaces from this call rather than inside the task.
		/// </summary>
		private Task ValidateTask()
		{
			return core.Validate(true);
		}

		/// <summary>
		/// Performs the same GetInstalledProducts call as LoadInstalledProducts, keeping a separate
		/// entry point for reloads.
		/// </summary>
		private async Task ReloadInstalledProducts()
		{
			await selData.GetInstalledProducts(job, session.pgEngine);
		}

		private bool ShowSearchHostMenu { get; set; } = false;
		private string SearchHostName { get; set; } = "";
		bool HostNameEnter { get; set; } = false;
		private List<HostFound> FoundHosts = new List<HostFound>();

		/// <summary>
		/// Builds a grid with two full-width rows: a breadcrumb row and a row holding the filter
		/// column beside the hosts content. The numeric sequence arguments identify each call site
		/// for render diffing, so they must stay constant and unique; reusing or shuffling them can
		/// make the renderer match the wrong frames.
		/// </summary>
		private void GetDetailsPanelContent(RenderTreeBuilder __builder2)
		{
			__builder2.OpenComponent<MudGrid>(11);
			__builder2.AddAttribute(12, "ChildContent", (RenderFragment)((__builder3) =>
			{
				__builder3.OpenComponent<MudItem>(13);
				__builder3.AddComponentParameter(14, "xs", 12);
				__builder3.AddComponentParameter(15, "Class", "align-self-start");
				__builder3.AddAttribute(16, "ChildContent", (RenderFragment)((__builder4) =>
				{
					__builder4.OpenComponent<MudStack>(17);
					__builder4.AddComponentParameter(18, "Row", true);
					__builder4.AddAttribute(19, "ChildContent", (RenderFragment)((__builder5) =>
					{
						__builder5.OpenComponent<MudItem>(20);
						__builder5.AddComponentParameter(21, "xs", 12);
						__builder5.AddAttribute(22, "ChildContent", (RenderFragment)((__builder6) =>
						{
							__builder6.OpenComponent<MudBreadcrumbs>(23);
							__builder6.AddComponentParameter(24, "Class", "py-0");
							// Breadcrumbs are read from _items on each render, so changes to that
							// list appear on the next render.
							__builder6.AddComponentParameter(25, "Items", _items);
							__builder6.CloseComponent();
						}));
						__builder5.CloseComponent();

					}));
					__builder4.CloseComponent();
				}));
				__builder3.CloseComponent();
				__builder3.AddMarkupContent(26, "\r\n\r\n\t\t");
				__builder3.OpenComponent<MudItem>(27);
				__builder3.AddComponentParameter(28, "xs", 12);
				__builder3.AddComponentParameter(29, "Class", "align-self-start");
				__builder3.AddAttribute(30, "ChildContent", (RenderFragment)((__builder4) =>
				{
					__builder4.OpenComponent<MudStack>(31);
					__builder4.AddComponentParameter(32, "Row", true);
					__builder4.AddAttribute(33, "ChildContent", (RenderFragment)((__builder5) =>
					{
						__builder5.OpenComponent<MudRender>(34);
						__builder5.AddAttribute(35, "ChildContent", (RenderFragment)((__builder6) =>
						{
							__builder6.OpenComponent<MudItem>(36);
							__builder6.AddComponentParameter(37, "xs", 3);
							// Equal min and max width pin the filter column to 29.688rem whatever
							// the grid column size.
							__builder6.AddComponentParameter(38, "Style", "max-width: 29.688rem;min-width: 29.688rem;");
							__builder6.AddAttribute(39, "ChildContent", (RenderFragment)((__builder7) =>
							{
								__builder7.OpenComponent<MudPaper>(40);
								__builder7.AddComponentParameter(41, "Class", "d-flex align-content-start");
								__builder7.AddComponentParameter(42, "Elevation", 25);
								__builder7.AddAttribute(43, "ChildContent", (RenderFragment)((__builder8) =>
								{
									__builder8.OpenComponent<MudStack>(44);
									__builder8.AddComponentParameter(45, "Row", false);
									__builder8.AddComponentParameter(46, "Class", "mud-width-full");
									__builder8.AddAttribute(47, "ChildContent", (RenderFragment)((__builder9) =>
									{
										__builder9.OpenComponent<MudItem>(48);
										__builder9.AddComponentParameter(49, "xs", 12);
										__builder9.AddComponentParameter(50, "Style", "width:100%;");
										__builder9.AddComponentParameter(51, "Class", "mud-width-full");
										// The filter header is rendered whether or not a job is
										// loaded; the sections below need one.
										__builder9.AddAttribute(52, "ChildContent", (RenderFragment)BuildFilterHeaderContent);
										__builder9.CloseComponent();
										// Without a job, an area or its manager, the filter
										// switches, status and actions are skipped and only the
										// header is shown.
										if (job != null && session.area != null && session.area.manager != null)
										{
											__builder9.OpenComponent<MudRender>(58);
											__builder9.AddAttribute(59, "ChildContent", (RenderFragment)((__builder10) =>
											{
												__builder10.OpenComponent<MudItem>(60);
												__builder10.AddComponentParameter(61, "Class", "px-7 pt-2");
												// A locked job hides the switch container with
												// display:none; the switches are also disabled and
												// hidden, so they cannot change its filters.
												__builder10.AddComponentParameter(62, "Style", "display:" + (job.Locked ? "none" : "block"));
												__builder10.AddAttribute(63, "ChildContent", (RenderFragment)((__builder11) =>
												{
													__builder11.OpenComponent<MudSwitch<bool>>(64);
													__builder11.AddComponentParameter(65, "Value", job.HideGray);
													__builder11.AddComponentParameter(66, "Color", Color.Dark);
													__builder11.AddComponentParameter(67, "Size", Size.Small);
													__builder11.AddComponentParameter(68, "UncheckedColor", Color.Default);
													__builder11.AddComponentParameter(69, "Disabled", job.Locked);
													// The callback is created with this component as its
													// receiver, so toggling routes through SetHideGray
													// rather than writing job.HideGray directly.
													__builder11.AddComponentParameter(70, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, SetHideGray));
													__builder11.AddComponentParameter(71, "Style", "display:" + (job.Locked ? "none" : "block"));
													__builder11.AddAttribute(72, "ChildContent", (RenderFragment)((__builder12) =>
													{
														__builder12.AddMarkupContent(73, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tУбрать недоступные  (");
														// The count in the label is computed from the job on
														// every render, so it follows changes to the job's
														// host list.
														__builder12.AddContent(74, job.GrayCount());
														__builder12.AddMarkupContent(75, ")\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
													}));
													__builder11.CloseComponent();
													__builder11.AddMarkupContent(76, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
													__builder11.OpenComponent<MudSwitch<bool>>(77);
													__builder11.AddComponentParameter(78, "Value", job.HideInapplicable);
													__builder11.AddComponentParameter(79, "Color", Color.Error);
													__builder11.AddComponentParameter(80, "Size", Size.Small);
													__builder11.AddComponentParameter(81, "UncheckedColor", Color.Default);
													__builder11.AddComponentParameter(82, "Disabled", job.Locked);
													__builder11.AddComponentParameter(83, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, SetHideInapplicable));
													__builder11.AddComponentParameter(84, "Style", "display:" + (job.Locked ? "none" : "block"));
													__builder11.AddAttribute(85, "ChildContent", (RenderFragment)((__builder12) =>
													{
														__builder12.AddMarkupContent(86, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tУбрать неприменимые (");
														// Same pattern as the gray-host switch, using
														// InapplicableCount and SetHideInapplicable.
														__builder12.AddContent(87, job.InapplicableCount());
														__builder12.AddMarkupContent(88, ")\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
													}));
													__builder11.CloseComponent();
												}));
												__builder10.CloseComponent();
											}));
											// TaskFilterRender is assigned only after a render
											// that took this branch; before that it keeps whatever
											// value it had, possibly null.
											__builder9.AddComponentReferenceCapture(89, (__value) =>
											{
												TaskFilterRender = (global::MudBlazor.MudRender)__value;
											});
											__builder9.CloseComponent();
											__builder9.OpenComponent<MudItem>(90);
											__builder9.AddComponentParameter(91, "xs", 12);
											__builder9.AddComponentParameter(92, "Class", " px-3 py-0 d-flex justify-content-start align-center");
											// Status and action sections come from separate
											// builder methods; their sequence numbers leave gaps
											// for the frames those methods emit.
											__builder9.AddAttribute(93, "ChildContent", (RenderFragment)BuildFilterStatusContent);
											__builder9.CloseComponent();
											__builder9.OpenComponent<MudItem>(186);
											__builder9.AddComponentParameter(187, "xs", 12);
											__builder9.AddComponentParameter(188, "Class", "mt-2");
											__builder9.AddAttribute(189, "ChildContent", (RenderFragment)BuildFilterActionsContent);
											__builder9.CloseComponent();
										}
									}));
									__builder8.CloseComponent();
								}));
								__builder7.CloseComponent();
							}));
							__builder6.CloseComponent();
						}));
						// Hands the MudRender that wraps the filter column to
						// CaptureHostListRender once it is rendered.
						__builder5.AddComponentReferenceCapture(511, CaptureHostListRender);
						__builder5.CloseComponent();
						__builder5.AddMarkupContent(512, "\r\n\r\n\r\n\t\t\t\t");
						__builder5.OpenComponent<MudItem>(513);
						__builder5.AddAttribute(514, "ChildContent", (RenderFragment)BuildHostsContent);
						__builder5.CloseComponent();
					}));
					__builder4.CloseComponent();
				}));
				__builder3.CloseComponent();
			}));
			__builder2.CloseComponent();
			// The host-info drawer is added after the grid only while HostInfoVisible is true;
			// setting it false removes the drawer on the next render.
			if (HostInfoVisible)
			{
				__builder2.OpenComponent<MudDrawer>(1089);
				__builder2.AddComponentParameter(1090, "Class", "mud-height-full");
				__builder2.AddAttribute(1091, "ChildContent", (RenderFragment)BuildHostInfoDrawer);
				__builder2.CloseComponent();
			}
		}
		#region Session

		/// <summary>
		/// Source list for the breadcrumbs in the details panel.
		/// </summary>
		List<BreadcrumbItem> _items = new List<BreadcrumbItem>();
		#endregion

		private bool _extendedPager = true;
		private bool _noRefresh = false;

		#region Dialog

		bool _noAgentsCalled { get; set; } = false;
		/// <summary>
		/// Concurrent dictionary keyed by an int with a timestamp, so it can be read and written
		/// from timer callbacks and UI code at once without extra locking.
		/// </summary>
		ConcurrentDictionary<int, DateTime> AgentsCalled = new ConcurrentDictionary<int, DateTime>();
		object _agentCallTimerLock = new object();
		bool _agentCallTimerIsSet { get; set; } = false;
		SimpleTimer _agentCallTimer = new SimpleTimer("AgentsCallTimer");

		/// <summary>
		/// Start as empty arrays rather than null, so code can iterate them before they are filled.
		/// </summary>
		private int[] visibleHosts = new int[] { };
		private int[] emptyHosts = new int[] { };
		private readonly SemaphoreSlim _saveLockerSemaphore = new SemaphoreSlim(1);

		#endregion

		#region TableT

		private bool dense = true;
		private bool hover = true;
		private bool striped = false;
		private bool bordered = false;
		private bool fixed_footer = true;
		private bool fixed_header = true;
		/// <summary>
		/// Default paging: 20 rows on page 1.
		/// </summary>
		private int rowsPerPage { get; set; } = 20;
		private int currentPage { get; set; } = 1;
		/// <summary>
		/// MudBlazor pager placeholders; with 45 rows and 20 per page, page 2 shows items 21-40 of
		/// 45 in this format.
		/// </summary>
		private string infoFormat = "{first_item}-{last_item} из {all_items}";

		#endregion TableT

		private bool StatusFilterIsOpened { get; set; } = false;

		private bool HostStatusFilterOn { get; set; } = false;

		/// <summary>
		/// Tooltip and caption texts for the send button; StartEnabled begins false, so the start
		/// action stays disabled until something sets it.
		/// </summary>
		private string ButtonSendDesc { get; set; } = "Запустить выполнение";

		private string ButtonSendLabel { get; set; } = "Запустить задание";
		private bool StartEnabled { get; set; } = false;


	}

}
