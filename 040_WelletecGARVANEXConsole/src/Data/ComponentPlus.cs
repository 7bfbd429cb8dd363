/*
 * Base class for the console's Blazor components that puts all re-rendering under its own control.
 * Rendering happens only through Refresh or RefreshAsync, which raise the render flag just around
 * StateHasChanged and count every request. The workspace refresh timer, subscribed during
 * initialization and detached in Dispose, checks that count on each tick and switches the
 * component into a mode that drops non-required refreshes when requests flood in. Each refresh may
 * also reset the session idle timer, except for periodic notification-driven refreshes and the
 * listed summary components.
 */
using Welletec.GARVANEX.Console.Data.Services;
using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public abstract class ComponentPlus : ComponentBase
    {
        /// <summary>
        /// Full type names compared against GetType().ToString(); refreshes of these components
        /// never reset the session idle timer unless the source starts with "OnInit".
        /// </summary>
        private string[] noIdleComponents = { "Welletec.GARVANEX.Console.Components.HostsCommonInfo",
                                              "Welletec.GARVANEX.Console.Components.GARVANEXCommonInfo",
                                              "Welletec.GARVANEX.Console.Components.TasksCommonInfo",
                                              "Welletec.GARVANEX.Console.Components.RepositoryCommonInfo"};
        private string[] noIdleSource = new string[] { "OnUptimeNotify",
                                                       "OnMonitorStatusNotify",
                                                       "OnHostTaskStatusChanged",
                                                       "OnAutoTaskSendNotify",
                                                       "OnHostTaskResultRemoved",
                                                       "OnTaskStateChanged",
                                                       "OnNotificatorNotify",
                                                       "OnAutoUnlockedNotify" };

        /// <summary>
        /// Returned by ShouldRender, so Blazor's automatic re-renders are suppressed and only the
        /// Refresh methods render, by setting it true just while StateHasChanged runs.
        /// </summary>
        private bool shouldRender = false;
        public bool IsInitialized { get; set; } = false;
        public bool IsDisposed { get; set; } = false;
        protected long RefreshCounter = 0;
        protected bool Overwhelmed = false;
        protected ILogger logger;
        private int MaxRefreshPerSec = 20;
		/// <summary>
		/// Guards RefreshCounter and Overwhelmed, which are touched both by refresh callers and by
		/// the timer handler on another thread.
		/// </summary>
		public object _overlock = new object();
		/// <summary>
		/// Allows one RefreshAsync at a time, so async refreshes queue instead of overlapping.
		/// </summary>
		private readonly SemaphoreSlim _refreshSemaphore = new SemaphoreSlim(1, 1);

		[Inject]
        protected Lazy<SessionData> sessionService { get; private set; }
        protected SessionData session
        {
            get { return sessionService.Value; }
        }
        [Inject]
        protected NotifyService notifyService { get; set; }
        [Inject]
        protected WorkSpace workSpace { get; private set; }
        [Inject]
        protected ISnackbar Snackbar { get; private set; }
        [Inject]
        protected ILoggerFactory loggerFactory { get; set; }
        [Inject]
        protected System.Net.Http.IHttpClientFactory httpClientFactory { get; set; }

        public string MyName { get; set; } = string.Empty;
        public event EventHandler RefreshNotify;

        protected override bool ShouldRender() => shouldRender;

		/// <summary>
		/// Every call is counted, including dropped ones, so the timer sees the real request rate;
		/// the render is queued on the renderer's context without being awaited, so this returns
		/// before the UI updates.
		/// </summary>
		public virtual void Refresh(string source = "", bool required = false)
		{
			lock (_overlock)
			{
				RefreshCounter++;
				if (Overwhelmed && !required)
					return; // игнорируем обновление экрана если выставлен флаг перегрузки
			}

			InvokeAsync(() =>
			{
				shouldRender = true;
				StateHasChanged();
				shouldRender = false;
			});
			RefreshResetIdle(source);
		}

		/// <summary>
		/// Same counting and overload skip as Refresh, but serialized by the semaphore and awaited;
		/// the early return inside the lock still releases the semaphore through the finally block.
		/// </summary>
		public virtual async Task RefreshAsync(string source = "", bool required = false)
		{
			await _refreshSemaphore.WaitAsync();

			try
			{
				// Игнорируем обновление при перегрузке
				lock (_overlock)
				{
					RefreshCounter++;
					if (Overwhelmed && !required)
						return;
				}

				// Вынужденная пауза между обновлениями UI
				await Task.Delay(5);
				await InvokeAsync(() =>
				{
					shouldRender = true;
					StateHasChanged();
					shouldRender = false;
				});

				RefreshResetIdle(source);
			}
			finally
			{
				_refreshSemaphore.Release();
			}
		}
        public virtual void RefreshRender(MudRender render, string source = "")
        {
            Refresh(source);
        }
        public virtual async Task RefreshRenderAsync(MudRender render, string source = "")
        {
            await RefreshAsync(source);
        }
        /// <summary>
        /// Example: source "OnInitialized" always resets idle; "OnUptimeNotify" never does; an
        /// empty source resets idle unless this component is one of the listed ones.
        /// </summary>
        private void RefreshResetIdle(string source)
        {
            if (!source.StartsWith("OnInit", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // Периодические обновления не сбрасывают таймер IDLE сессии
                if (noIdleComponents.Contains(this.GetType().ToString())) return;
                if (!string.IsNullOrEmpty(source) && source.StartsWith("On", System.StringComparison.InvariantCultureIgnoreCase)) return;
            }
            session.ResetIDLE($"Refresh {this.GetType()} {source}");
        }
        /// <summary>
        /// Blazor calls this before OnInitializedAsync, so normally the subscription happens here
        /// and the async override finds IsInitialized already set; any exception is swallowed and
        /// leaves the flag as it was at that point.
        /// </summary>
        protected override void OnInitialized()
        {
            if (!IsInitialized)
            {
                try
                {
                    workSpace.RefreshTimerNotify += OnRefreshTimerNotify;
                    IsInitialized = true;
                    base.OnInitialized();
                    Refresh("OnInitialized");
                }
				catch { }
			}
        }

        /// <summary>
        /// Subscribes and refreshes only if the synchronous initializer did not already do so,
        /// which keeps the timer handler from being attached twice.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsDisposed = false;
            var compName = GetType().Name;
            // Подписаться на событие таймера обновления компонента
            if (IsInitialized == false)
            {
                try
                {
                    workSpace.RefreshTimerNotify += OnRefreshTimerNotify;
                    IsInitialized = true;
                    await base.OnInitializedAsync();
                    await RefreshAsync("OnInitialized");
                }
				catch { }
			}
        }

        public async Task OnAutocompleteDropdown<T>(MudAutocomplete<T> autocomplete)
        {
            if (autocomplete != null)
            {
                await autocomplete.FocusAsync();
            }
        }
        /// <summary>
        /// Has the EventHandler signature so it can be attached directly to any event to trigger a
        /// plain refresh.
        /// </summary>
        public virtual void RefreshRequired(object sender, EventArgs eargs)
        {
            Refresh();
        }

        public void NoConnect()
        {
            Snackbar.Add("Не удалось получить подключение к БД", Severity.Error);
        }

        /// <summary>
        /// Detaches the timer handler only if it was attached, and clears IsInitialized so a second
        /// call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsDisposed) return;
            if (IsInitialized)
            {
                IsInitialized = false;
                workSpace.RefreshTimerNotify -= OnRefreshTimerNotify;
            }
        }

        /// <summary>
        /// Runs once per workspace timer tick, re-entering _overlock through Refresh on the same
        /// thread. Example: with MaxRefreshPerSec 20, more than 100 refreshes since the last tick
        /// set Overwhelmed; on the next tick one required refresh shows the latest state, then the
        /// flag is recomputed from the new count.
        /// </summary>
        private void OnRefreshTimerNotify(object sender, EventArgs eargs)
        {
            lock (_overlock)
            {
                if (Overwhelmed)
                {
                    // Последнее обновление после перегрузки сервера (обновить UI по последней информации)
                    Refresh("OnRefreshNotify", true);
                }
                // Включить режим пропуска обновлений при сильной перегрузке сервера
                Overwhelmed = RefreshCounter > 5 * MaxRefreshPerSec;
                RefreshCounter = 0;
            }
        }
    }
}
