/*
 * Builds the application's main Blazor layout by hand with a RenderTreeBuilder. The tree holds the
 * MudBlazor providers, an error boundary around the drawer and content area, and a fixed bottom
 * bar showing clock, version, database, license and PostgreSQL status. OnInitializedAsync
 * subscribes the layout to events on the injected workspace, database engine and session, the
 * navigation manager, the static JSNotificator and the process-wide unhandled-exception event.
 * Each handler updates session or layout fields, shows snackbars or notifications, and calls
 * Refresh, which schedules StateHasChanged so the next render reads the new values. Several
 * handlers end the session through SignOut after a five-second delay, and Dispose detaches most of
 * the handlers again.
 */
using Welletec.GARVANEX.Console.Data.Services;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Components;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.DBUpdate;
using Welletec.GARVANEX.Console.Data.ErrorHandle;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.PGSQL.PgHealth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MudBlazor;
using Npgsql;

namespace Welletec.GARVANEX.Console.Shared
{
	/// <summary>
	/// Blazor layout component: the routed page arrives as Body and is rendered inside
	/// MudMainContent. Implementing IDisposable lets the framework call Dispose when the layout
	/// leaves the render tree, which is where the subscriptions made in OnInitializedAsync are
	/// removed.
	/// </summary>
	public class MainLayout : LayoutComponentBase, IDisposable
	{
		/// <summary>
		/// The session comes through Lazy&lt;SessionData&gt;, and the session property below reads
		/// Value. The SessionData instance is therefore obtained on first access, which in practice
		/// is the logging call at the start of OnInitializedAsync.
		/// </summary>
		[Inject] protected Lazy<SessionData> sessionService { get; set; }
		protected SessionData session { get => sessionService.Value; }

		/// <summary>
		/// Target of the persistent per-user notifications. Handlers pass session.Username twice,
		/// so each notice is addressed to the current user only.
		/// </summary>
		[Inject]
		protected NotifyService notifyService { get; set; }

		/// <summary>
		/// Repository buffers held here let OnRepoRemoved look up the name of a removed repository
		/// by its id.
		/// </summary>
		[Inject]
		private RepositoryManager manager { get; set; }

		[Inject]
		private JavaScriptService JsService { get; set; }
		[Inject]
		private ILoggerFactory loggerFactory { get; set; }
		[Inject]
		private NavigationManager navigator { get; set; }
		[Inject]
		private IDialogService DialogService { get; set; }
		[Inject]
		private ISnackbar Snackbar { get; set; }
		/// <summary>
		/// Shared workspace that supplies the connection, monitor, DNS, license and emergency state
		/// read during rendering, along with most of the events the layout subscribes to.
		/// </summary>
		[Inject]
		private WorkSpace workSpace { get; set; }
		[Inject]
		private IExceptionNotificationService exceptService { get; set; }

		/// <summary>
		/// Database engine wrapper. It feeds the server line in the bottom bar and exposes the
		/// connection-manager and DB error events subscribed in OnInitializedAsync.
		/// </summary>
		[Inject]
		private DBE dbe { get; set; }

		/// <summary>
		/// Optional error boundary reference used by OnParametersSet and Recover; both skip the
		/// Recover call while it is null.
		/// </summary>
		private Microsoft.AspNetCore.Components.Web.ErrorBoundary errorBoundary;

		/// <summary>
		/// Filled by the reference capture when the notification drawer renders, and null before
		/// that, hence the null-conditional call in OnNotifyDrawerBottom.
		/// </summary>
		NotifyWindow? notifyWindow;

		/// <summary>
		/// Set by OnDBSettingsUpdatedNotify and consumed by OnAfterRenderAsync, which asks the
		/// browser to reload on the next non-first render and then clears it.
		/// </summary>
		private bool NeedReload;
		private int EmergencyDblClickCount;
		private bool open;
		private bool dense;
		private bool preserveOpenState;
		private Breakpoint breakpoint;
		private DrawerClipMode clipMode;
		/// <summary>
		/// Latest PostgreSQL configuration estimate pushed by the connection manager; while it is
		/// null, the status menu in the bottom bar is not rendered.
		/// </summary>
		private PgConfigEstimate? currentPgConfigEstimate;
		/// <summary>
		/// Created in OnInitializedAsync and passed to the structure-version lookup in
		/// DeleteOldDataRequest.
		/// </summary>
		private ILogger? logger;
		/// <summary>
		/// Makes Dispose idempotent: a second call returns at once instead of removing handlers
		/// twice.
		/// </summary>
		private bool IsDisposed;
		private MudTheme MyCustomTheme;

		private static string currentPage { get; set; } = "";
		/// <summary>
		/// These are static, so one value is shared by every MainLayout instance in the process,
		/// not one per session; OnReload overwrites CurrentPage for whichever circuit reports a
		/// reload or navigation.
		/// </summary>
		private static string CurrentPage = "";
		private static string CurrentUsername = "";


		/// <summary>
		/// Raised by OnBeforeUnload and cleared by the next OnReload that gets past the GameOver
		/// check; being static, the flag is shared by all sessions in the process.
		/// </summary>
		private static bool BeforeUnloadEvent { get; set; } = false;

		/// <summary>
		/// Hand-written render tree. Every Open and Add call carries a constant sequence number
		/// that Blazor's diff uses to match frames between renders, so each number belongs to one
		/// source position and must stay unique. The whole tree is rebuilt on every
		/// StateHasChanged, so the session and workspace values read here are those current when
		/// Refresh ran.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Page-wide CSS is emitted as raw markup ahead of the providers. The menu-closer class
			// places the drawer's chevron button over the drawer's right edge, and the mini-drawer
			// rule offsets the main content by the mini drawer width.
			builder.AddMarkupContent(0, "<style>\r\n\ta {\r\n\t-webkit-user-drag: none;\r\n\t}\r\n\r\n\t.menu-closer {\r\n\tposition: absolute;\r\n\tright: -13px;\r\n\ttop: 48px;\r\n\tbackground-color: white;\r\n\t}\r\n\r\n\t.usercard {\r\n\t}\r\n\r\n\t.usercard .mud-card-header {\r\n\tdisplay: flex;\r\n\tpadding: 16px;\r\n\talign-items: flex-start;\r\n\tborder-top-left-radius: inherit;\r\n\tborder-top-right-radius: inherit;\r\n\t}\r\n\r\n\t.mud-drawer-header {\r\n\tdisplay: flex;\r\n\tmin-height: fit-content;\r\n\tpadding: 12px 24px 12px 24px;\r\n\t}\r\n\r\n\t.caption-bonus {\r\n\tline-height: 0.5rem;\r\n\tfont-size: 0.58rem;\r\n\t}\r\n\r\n\t.mud-tooltip-root {\r\n\tdisplay: flow;\r\n\t}\r\n\r\n\t.mud-input-control.mud-input-control-margin-dense.mud-input-outlined-with-label {\r\n\tmargin-top: 4px;\r\n\tmargin-bottom: 4px;\r\n\t}\r\n\r\n\t.semi-transparent-bg {\r\n\tbackground-color: rgba(244, 67, 54, 0.8) !important; /* Цвет Error с прозрачностью */\r\n\t}\r\n\r\n\t.semi-transparent-bg:hover {\r\n\tbackground-color: rgb(244, 67, 54) !important; /* При наведении становится полностью видимым */\r\n\t}\r\n\r\n\t.custom.mud-drawer {\r\n\tcolor: var(--mud-palette-info) !important;\r\n\tborder: 1px;\r\n\t}\r\n\t.mud-drawer-open-mini-xs-left .mud-main-content { /* Убрать смещение контента при открытии дровера */\r\n\tmargin-left: var(--mud-drawer-width-mini-left);\r\n\t}\r\n\r\n\r\n</style>\r\n\r\n");
			// The theme, dialog, snackbar and popover providers are siblings of the error
			// boundary, not children. DialogService and Snackbar calls from the handlers keep a
			// host even while the boundary shows error content.
			builder.OpenComponent<MudThemeProvider>(1);
			builder.AddComponentParameter(2, "Theme", MyCustomTheme);
			builder.CloseComponent();
			builder.AddMarkupContent(3, "\r\n");
			builder.OpenComponent<MudDialogProvider>(4);
			builder.CloseComponent();
			builder.AddMarkupContent(5, "\r\n");
			builder.OpenComponent<MudSnackbarProvider>(6);
			builder.CloseComponent();
			builder.AddMarkupContent(7, "\r\n");
			builder.OpenComponent<MudPopoverProvider>(8);
			builder.CloseComponent();
			builder.AddMarkupContent(9, "\r\n\r\n");
			// Everything from the navigation drawer to Body sits inside ConsoleErrorBoundary. The
			// bottom app bar is added after the boundary closes, so it stays visible when content
			// throws.
			builder.OpenComponent<ConsoleErrorBoundary>(10);
			builder.AddAttribute(11, "ChildContent", (RenderFragment)(b2 =>
			{
				b2.OpenComponent<MudLayout>(12);
				b2.AddComponentParameter(13, "Style", "box-sizing: border-box;height: 100%;");
				b2.AddAttribute(14, "ChildContent", (RenderFragment)(b3 =>
				{
					// Any entry in Program.LoadingErrors replaces the whole layout, drawer and
					// Body included, with one large red line per error. The normal layout renders
					// only when the list is empty.
					if (Program.LoadingErrors.Count > 0)
					{
						b3.OpenComponent<MudItem>(15);
						b3.AddComponentParameter(16, "xs", 12);
						b3.AddAttribute(17, "ChildContent", (RenderFragment)(b4 =>
						{
							b4.OpenComponent<MudPaper>(18);
							b4.AddAttribute(19, "ChildContent", (RenderFragment)(b5 =>
							{
								foreach (string err in Program.LoadingErrors)
								{
									b5.OpenComponent<MudText>(20);
									b5.AddComponentParameter(21, "Color", Color.Error);
									b5.AddComponentParameter(22, "Typo", Typo.h1);
									b5.AddAttribute(23, "ChildContent", (RenderFragment)(b6 =>
									{
										b6.AddMarkupContent(24, "\r\n\t\t\t\t\t\t\t\"");
										b6.AddContent(25, err);
										b6.AddMarkupContent(26, "\"\r\n\t\t\t\t\t\t");
									}));
									b5.CloseComponent();
								}
							}));
							b4.CloseComponent();
						}));
						b3.CloseComponent();
					}
					else
					{
						// The navigation drawer exists only for an authorized session. Its Open
						// state comes from session.IsNavMenuDrawerOpened, which OnInitializedAsync
						// resets to false, so a new layout starts in the 100px mini variant and
						// widens to 285px when opened.
						if (session.Authorized)
						{
							b3.OpenComponent<MudDrawer>(27);
							b3.AddComponentParameter(28, "Class", "pa-6 align-items-center flex-column justify-content-between");
							b3.AddComponentParameter(29, "Open", session.IsNavMenuDrawerOpened);
							b3.AddComponentParameter(30, "MiniWidth", "100px");
							b3.AddComponentParameter(31, "Width", "285px");
							b3.AddComponentParameter(32, "Overlay", false);
							b3.AddComponentParameter(33, "ClipMode", DrawerClipMode.Always);
							b3.AddComponentParameter(34, "Breakpoint", breakpoint);
							b3.AddComponentParameter(35, "Elevation", 1);
							b3.AddComponentParameter(36, "Variant", DrawerVariant.Mini);
							b3.AddComponentParameter(37, "Style", "background-color: #F0F2F6;overflow: inherit;top:0;height: inherit;");
							b3.AddAttribute(38, "ChildContent", (RenderFragment)(b4 =>
							{
								b4.OpenComponent<MudDrawerHeader>(39);
								b4.AddComponentParameter(40, "Class", "px-0 pt-0 align-items-center");
								b4.AddComponentParameter(41, "Style", "display:grid; grid-template-rows:140px auto;");
								b4.AddAttribute(42, "ChildContent", (RenderFragment)(b5 =>
								{
									// Chevron button: while the drawer is open it calls
									// DrawerToggle(false), otherwise DrawerToggle(true). Both
									// branches use the menu-closer class so the button keeps its
									// position on the drawer edge.
									if (session.IsNavMenuDrawerOpened)
									{
										b5.OpenComponent<MudIconButton>(43);
										b5.AddComponentParameter(44, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.41 16.59L10.83 12l4.58-4.59L14 6l-6 6 6 6 1.41-1.41z\"/>");
										b5.AddComponentParameter(45, "Class", "menu-closer");
										b5.AddComponentParameter(46, "Size", Size.Small);
										b5.AddComponentParameter(47, "Color", Color.Inherit);
										b5.AddComponentParameter(48, "Edge", Edge.Start);
										b5.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DrawerToggle(false)));
										b5.CloseComponent();
									}
									else
									{
										b5.OpenComponent<MudIconButton>(50);
										b5.AddComponentParameter(51, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8.59 16.59L13.17 12 8.59 7.41 10 6l6 6-6 6-1.41-1.41z\"/>");
										b5.AddComponentParameter(52, "Class", "menu-closer");
										b5.AddComponentParameter(53, "Size", Size.Small);
										b5.AddComponentParameter(54, "Color", Color.Inherit);
										b5.AddComponentParameter(55, "Edge", Edge.Start);
										b5.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DrawerToggle(true)));
										b5.CloseComponent();
									}
									b5.OpenComponent<MudStack>(57);
									b5.AddComponentParameter(58, "Row", false);
									b5.AddComponentParameter(59, "Class", "align-start");
									b5.AddAttribute(60, "ChildContent", (RenderFragment)(b6 =>
									{
										b6.OpenComponent<MudImage>(61);
										b6.AddComponentParameter(62, "Src", "img/logo.svg");
										b6.AddComponentParameter(63, "Alt", "ПримерСофт");
										b6.AddComponentParameter(64, "ObjectFit", ObjectFit.ScaleDown);
										b6.CloseComponent();
										// The title text is rendered only with the drawer open; in
										// mini mode only the logo remains.
										if (session.IsNavMenuDrawerOpened)
										{
											b6.OpenComponent<MudStack>(65);
											b6.AddComponentParameter(66, "Row", true);
											b6.AddAttribute(67, "ChildContent", (RenderFragment)(b7 =>
											{
												b7.OpenComponent<MudItem>(68);
												b7.AddAttribute(69, "ChildContent", (RenderFragment)(b8 =>
												{
													b8.OpenComponent<MudText>(70);
													b8.AddComponentParameter(71, "Style", "font-size:17px;");
													b8.AddComponentParameter(72, "Class", "drawer-text-animation");
													b8.AddAttribute(73, "ChildContent", (RenderFragment)(b9 =>
													{
														b9.AddMarkupContent(74, "\r\n\t\t\t\t\t\t\t\t\t\t\tУправляющая консоль<br>");
														b9.AddMarkupContent(75, "<b>ЦОК ПС</b>");
													}));
													b8.CloseComponent();
												}));
												b7.CloseComponent();
											}));
											b6.CloseComponent();
										}
									}));
									b5.CloseComponent();
								}));
								b4.CloseComponent();
								b4.AddMarkupContent(76, "\r\n\t\t\t\t\t");
								b4.OpenComponent<NavMenu>(77);
								b4.CloseComponent();
								b4.AddMarkupContent(78, "\r\n\t\t\t\t\t");
								b4.OpenComponent<MudItem>(79);
								b4.AddComponentParameter(80, "Class", "pb-10");
								b4.AddComponentParameter(81, "Style", "text-align: center;justify-self: center;");
								b4.AddAttribute(82, "ChildContent", (RenderFragment)(b5 =>
								{
									// Expanded footer: avatar, username in bold, role name from
									// session.user, and a text logout button. The collapsed
									// variant below is rendered under the opposite condition, so
									// exactly one of the two appears.
									if (session.IsNavMenuDrawerOpened)
									{
										b5.OpenComponent<MudStack>(83);
										b5.AddComponentParameter(84, "Row", true);
										b5.AddComponentParameter(85, "Style", "text-align:start;gap:0rem!important;");
										b5.AddComponentParameter(86, "Class", "align-center");
										b5.AddAttribute(87, "ChildContent", (RenderFragment)(b6 =>
										{
											b6.OpenComponent<MudAvatar>(88);
											b6.AddComponentParameter(89, "Color", Color.Info);
											b6.AddComponentParameter(90, "Class", "mt-1 drawer-text-animation");
											b6.AddComponentParameter(91, "Style", "float:left;");
											b6.AddAttribute(92, "ChildContent", (RenderFragment)(b7 =>
											{
												b7.OpenComponent<MudIcon>(93);
												b7.AddComponentParameter(94, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>");
												b7.CloseComponent();
											}));
											b6.CloseComponent();
											b6.AddMarkupContent(95, "\r\n\t\t\t\t\t\t\t\t");
											b6.OpenComponent<MudStack>(96);
											b6.AddComponentParameter(97, "Row", false);
											b6.AddComponentParameter(98, "Style", "gap:0rem !important;");
											b6.AddAttribute(99, "ChildContent", (RenderFragment)(b7 =>
											{
												b7.OpenComponent<MudText>(100);
												b7.AddComponentParameter(101, "Typo", Typo.body1);
												b7.AddComponentParameter(102, "Color", Color.Default);
												b7.AddComponentParameter(103, "Class", "drawer-text-animation ml-3");
												b7.AddAttribute(104, "ChildContent", (RenderFragment)(b8 =>
												{
													b8.OpenElement(105, "b");
													b8.AddContent(106, session.Username);
													b8.CloseElement();
												}));
												b7.CloseComponent();
												b7.AddMarkupContent(107, "\r\n\t\t\t\t\t\t\t\t\t");
												b7.OpenComponent<MudText>(108);
												b7.AddComponentParameter(109, "Typo", Typo.body1);
												b7.AddComponentParameter(110, "Style", "color:grey;");
												b7.AddComponentParameter(111, "Class", "drawer-text-animation ml-3");
												b7.AddAttribute(112, "ChildContent", (RenderFragment)(b8 =>
												{
													b8.AddContent(113, session.user.RoleName());
												}));
												b7.CloseComponent();
											}));
											b6.CloseComponent();
										}));
										b5.CloseComponent();
										b5.OpenComponent<MudStack>(114);
										b5.AddComponentParameter(115, "Row", true);
										b5.AddAttribute(116, "ChildContent", (RenderFragment)(b6 =>
										{
											b6.OpenComponent<MudItem>(117);
											b6.AddComponentParameter(118, "xs", 12);
											b6.AddComponentParameter(119, "Class", "pt-10");
											b6.AddAttribute(120, "ChildContent", (RenderFragment)(b7 =>
											{
												b7.OpenComponent<MudTooltip>(121);
												b7.AddComponentParameter(122, "Delay", 0d);
												b7.AddComponentParameter(123, "Duration", 0d);
												b7.AddComponentParameter(124, "Text", "Выход из аккаунта");
												b7.AddAttribute(125, "ChildContent", (RenderFragment)(b8 =>
												{
													b8.OpenComponent<MudButton>(126);
													b8.AddComponentParameter(127, "StartIcon", "i-m i-logout");
													b8.AddComponentParameter(128, "IconColor", Color.Info);
													b8.AddComponentParameter(129, "Class", "drawer-text-animation");
													// Passes a fixed reason string to SignOut, which
													// signs the session out if it is authorized and then
													// forces a full reload of the root page.
													b8.AddComponentParameter(130, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SignOut("ButtonsSignOut click")));
													b8.AddComponentParameter(131, "Style", "text-transform:none;background-color: white;");
													b8.AddAttribute(132, "ChildContent", (RenderFragment)(b9 =>
													{
														b9.AddMarkupContent(133, "Выход");
													}));
													b8.CloseComponent();
												}));
												b7.CloseComponent();
											}));
											b6.CloseComponent();
										}));
										b5.CloseComponent();
									}
									// Collapsed footer: clicking the avatar opens the drawer, its
									// tooltip lists online users, and an icon-only logout button
									// keeps sign-out reachable without expanding.
									if (!session.IsNavMenuDrawerOpened)
									{
										b5.OpenComponent<MudStack>(134);
										b5.AddComponentParameter(135, "Row", false);
										b5.AddComponentParameter(136, "Class", "align-items-center");
										b5.AddAttribute(137, "ChildContent", (RenderFragment)(b6 =>
										{
											b6.OpenComponent<MudTooltip>(138);
											b6.AddComponentParameter(139, "Delay", 0d);
											b6.AddComponentParameter(140, "Duration", 0d);
											b6.AddComponentParameter(141, "Placement", Placement.Right);
											b6.AddAttribute(142, "ChildContent", (RenderFragment)(b7 =>
											{
												b7.OpenComponent<MudAvatar>(143);
												b7.AddComponentParameter(144, "Color", Color.Info);
												b7.AddComponentParameter(145, "Class", "mt-1");
												b7.AddComponentParameter(146, "Style", "float:left;");
												b7.AddComponentParameter(147, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DrawerToggle(true)));
												b7.AddAttribute(148, "ChildContent", (RenderFragment)(b8 =>
												{
													b8.OpenComponent<MudIcon>(149);
													b8.AddComponentParameter(150, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>");
													b8.CloseComponent();
												}));
												b7.CloseComponent();
											}));
											b6.AddAttribute(151, "TooltipContent", (RenderFragment)(b7 =>
											{
												// Online users are fetched each time the tooltip
												// content renders. With exactly one entry, only the
												// own username is shown. With any other count, zero
												// included, a heading is followed by every name, and
												// the entry equal to session.Username is highlighted
												// and marked as the current user. Example: three
												// connected users give the heading plus three lines,
												// one highlighted.
												IEnumerable<string> allUsers = workSpace.GetConnected("");
												if (allUsers.Count() == 1)
												{
													b7.AddContent(152, session.Username);
												}
												else
												{
													b7.OpenComponent<MudItem>(153);
													b7.AddComponentParameter(154, "Class", "d-flex flex-row flex-wrap align-center gap-4");
													b7.AddAttribute(155, "ChildContent", (RenderFragment)(b8 =>
													{
														b8.OpenComponent<MudStack>(156);
														b8.AddComponentParameter(157, "Row", false);
														b8.AddAttribute(158, "ChildContent", (RenderFragment)(b9 =>
														{
															b9.OpenComponent<MudText>(159);
															b9.AddComponentParameter(160, "Style", "font-size:medium;font:600");
															b9.AddAttribute(161, "ChildContent", (RenderFragment)(b10 =>
															{
																b10.AddMarkupContent(162, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tПользователи онлайн:\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
															}));
															b9.CloseComponent();
															foreach (string user in allUsers)
															{
																if (user == session.Username)
																{
																	b9.OpenComponent<MudText>(163);
																	b9.AddComponentParameter(164, "Style", "background-color:blue;font-size:small;font-weight:600");
																	b9.AddComponentParameter(165, "Class", "my-0");
																	b9.AddAttribute(166, "ChildContent", (RenderFragment)(b10 =>
																	{
																		b10.AddContent(167, user);
																		b10.AddMarkupContent(168, " (Это Вы)");
																	}));
																	b9.CloseComponent();
																}
																else
																{
																	b9.OpenComponent<MudText>(169);
																	b9.AddComponentParameter(170, "Class", "my-0");
																	b9.AddComponentParameter(171, "Style", "font-size:small;font:600");
																	b9.AddAttribute(172, "ChildContent", (RenderFragment)(b10 =>
																	{
																		b10.AddContent(173, user);
																	}));
																	b9.CloseComponent();
																}
															}
														}));
														b8.CloseComponent();
													}));
													b7.CloseComponent();
												}
											}));
											b6.CloseComponent();
											b6.AddMarkupContent(174, "\r\n\r\n\t\t\t\t\t\t\t\t");
											b6.OpenComponent<MudTooltip>(175);
											b6.AddComponentParameter(176, "Delay", 0d);
											b6.AddComponentParameter(177, "Duration", 0d);
											b6.AddComponentParameter(178, "Text", "Выход из аккаунта");
											b6.AddComponentParameter(179, "Placement", Placement.Right);
											b6.AddAttribute(180, "ChildContent", (RenderFragment)(b7 =>
											{
												b7.OpenComponent<MudIconButton>(181);
												b7.AddComponentParameter(182, "Icon", "i-m i-logout");
												b7.AddComponentParameter(183, "Size", Size.Small);
												b7.AddComponentParameter(184, "Color", Color.Info);
												b7.AddComponentParameter(185, "Variant", Variant.Text);
												b7.AddComponentParameter(186, "DropShadow", false);
												b7.AddComponentParameter(187, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SignOut("ButtonsSignOut click")));
												b7.AddComponentParameter(188, "Style", "background-color:transparent;");
												b7.CloseComponent();
											}));
											b6.CloseComponent();
										}));
										b5.CloseComponent();
									}
								}));
								b4.CloseComponent();
							}));
							b3.CloseComponent();
						}
						b3.OpenComponent<MudMainContent>(189);
						b3.AddComponentParameter(190, "Class", "pt-7 px-6 pb-10");
						b3.AddAttribute(191, "ChildContent", (RenderFragment)(b4 =>
						{
							b4.OpenComponent<MudItem>(192);
							b4.AddComponentParameter(193, "xs", 12);
							b4.AddComponentParameter(194, "Class", "d-flex align-center justify-center pb-5 mt-n4");
							b4.AddAttribute(195, "ChildContent", (RenderFragment)(b5 =>
							{
								b5.OpenElement(196, "div");
								b5.AddAttribute(197, "Style", "display:flex; flex-wrap:wrap; align-self: flex-start; gap:10px;");
								// Status alerts sit in a wrapping flex row above Body: database
								// disconnected, monitor or DNS problems, PostgreSQL connection
								// shortage, and the license message, each drawn independently.
								if (workSpace.Disconnected)
								{
									b5.OpenComponent<MudAlert>(198);
									b5.AddComponentParameter(199, "Severity", Severity.Warning);
									b5.AddAttribute(200, "ChildContent", (RenderFragment)(b6 =>
									{
										b6.AddMarkupContent(201, "Соединение с БД потеряно");
									}));
									b5.CloseComponent();
								}
								// MonitorStatus is a nullable bool, and == false matches only
								// false, not null. The alert appears for an authorized session
								// with the monitor down, or for anyone when DNS errors exist.
								// CommonData.Demo suppresses it entirely. Example: MonitorStatus
								// null with no DNS errors draws nothing.
								if ((workSpace.MonitorStatus == false && session.Authorized) || workSpace.DNSErrors.Count > 0)
								{
									if (!CommonData.Demo)
									{
										b5.OpenComponent<MudAlert>(202);
										b5.AddComponentParameter(203, "Severity", Severity.Warning);
										b5.AddAttribute(204, "ChildContent", (RenderFragment)(b6 =>
										{
											if (session.Authorized)
											{
												if (workSpace.MonitorStatus == false)
												{
													b6.OpenComponent<MudText>(205);
													b6.AddAttribute(206, "ChildContent", (RenderFragment)(b7 =>
													{
														b7.AddMarkupContent(207, "Монитор недоступен, данные не поступают, функционал ограничен.");
													}));
													b6.CloseComponent();
												}
												else if (!workSpace.MonitorStatus.HasValue)
												{
													b6.OpenComponent<MudText>(208);
													b6.AddAttribute(209, "ChildContent", (RenderFragment)(b7 =>
													{
														b7.AddMarkupContent(210, "Монитор работает, но не отвечает, функционал ограничен.");
													}));
													b6.CloseComponent();
												}
											}
											if (workSpace.DNSErrors.Count > 0)
											{
												// Each DNS error contributes its first tuple item as
												// one line of text.
												foreach (var err in workSpace.DNSErrors)
												{
													b6.OpenComponent<MudText>(211);
													b6.AddAttribute(212, "ChildContent", (RenderFragment)(b7 =>
													{
														b7.AddContent(213, err.Item1);
													}));
													b6.CloseComponent();
												}
											}
										}));
										b5.CloseComponent();
									}
								}
								// Rendered for every visitor, authorized or not, whenever the
								// workspace reports too few free PostgreSQL connections.
								if (workSpace.ConnectionsShortage)
								{
									b5.OpenComponent<MudAlert>(214);
									b5.AddComponentParameter(215, "Severity", Severity.Error);
									b5.AddAttribute(216, "ChildContent", (RenderFragment)(b6 =>
									{
										b6.AddMarkupContent(217, "Недостаточно свободных соединений на сервере postgres");
									}));
									b5.CloseComponent();
								}
								if (session.Authorized)
								{
									// LicenseMessage is filled by GetLicenseMessage and shown only
									// to an authorized session; an empty string hides the alert.
									if (!LicenseMessage.Empty())
									{
										b5.OpenComponent<MudAlert>(218);
										b5.AddComponentParameter(219, "Severity", Severity.Warning);
										b5.AddAttribute(220, "ChildContent", (RenderFragment)(b6 =>
										{
											b6.AddContent(221, LicenseMessage);
										}));
										b5.CloseComponent();
									}
								}
								b5.CloseElement();
							}));
							b4.CloseComponent();
							b4.AddMarkupContent(222, "\r\n\r\n\t\t\t\t");
							// The routed page content goes between the status alerts and the
							// optional notification drawer.
							b4.AddContent(223, Body);
							// Notification drawer, rendered only for an authorized session with
							// IsNotifyDrawerOpened set. The inner temporary drawer binds Open to
							// the same flag and writes changes back through OpenChanged. When
							// MudBlazor closes it, the whole block disappears on the next render.
							if (session.Authorized && session.IsNotifyDrawerOpened)
							{
								b4.OpenComponent<MudDrawer>(224);
								b4.AddComponentParameter(225, "Class", "mud-height-full");
								b4.AddAttribute(226, "ChildContent", (RenderFragment)(b5 =>
								{
									b5.OpenComponent<MudDrawer>(227);
									b5.AddComponentParameter(228, "Class", "custom border-l-4 border-solid mud-border-default justify-content-start");
									// NotifyDrawerBottom chooses the anchor: the bottom edge with
									// default sizing, or the end edge with content width capped at
									// half the viewport.
									b5.AddComponentParameter(229, "Anchor", session.NotifyDrawerBottom ? Anchor.Bottom : Anchor.End);
									b5.AddComponentParameter(230, "Style", session.NotifyDrawerBottom ? "" : "max-width: 50vw;width: fit-content;");
									b5.AddComponentParameter(231, "Overlay", false);
									b5.AddComponentParameter(232, "Open", session.IsNotifyDrawerOpened);
									b5.AddComponentParameter(233, "OpenChanged", EventCallback.Factory.Create<bool>(this, (bool opened) =>
									{
										session.IsNotifyDrawerOpened = opened;
										Refresh();
									}));
									b5.AddComponentParameter(234, "Elevation", 0);
									b5.AddComponentParameter(235, "Variant", DrawerVariant.Temporary);
									b5.AddAttribute(236, "ChildContent", (RenderFragment)(b6 =>
									{
										b6.OpenComponent<MudStack>(237);
										b6.AddComponentParameter(238, "Row", true);
										b6.AddComponentParameter(239, "Class", "px-4 pt-4 justify-content-between");
										b6.AddComponentParameter(240, "Style", "width:100%;");
										b6.AddAttribute(241, "ChildContent", (RenderFragment)(b7 =>
										{
											b7.OpenComponent<MudTooltip>(242);
											b7.AddComponentParameter(243, "Delay", 0d);
											b7.AddComponentParameter(244, "Duration", 0d);
											b7.AddComponentParameter(245, "Text", "Закрыть");
											b7.AddAttribute(246, "ChildContent", (RenderFragment)(b8 =>
											{
												b8.OpenComponent<MudIconButton>(247);
												b8.AddComponentParameter(248, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
												b8.AddComponentParameter(249, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
												{
													// The close button clears the session flag, so the
													// drawer stays closed across later renders until
													// ShowNotifications or another handler sets it
													// again.
													session.IsNotifyDrawerOpened = false;
													Refresh();
												}));
												b8.CloseComponent();
											}));
											b7.CloseComponent();
											b7.AddMarkupContent(250, "\r\n\t\t\t\t\t\t\t\t");
											b7.OpenComponent<MudTooltip>(251);
											b7.AddComponentParameter(252, "Delay", 0d);
											b7.AddComponentParameter(253, "Duration", 0d);
											b7.AddComponentParameter(254, "Text", "Располагать окно сообщения внизу экрана");
											b7.AddAttribute(255, "ChildContent", (RenderFragment)(b8 =>
											{
												b8.OpenComponent<MudSwitch<bool>>(256);
												b8.AddComponentParameter(257, "style", "justify-self: end;");
												b8.AddComponentParameter(258, "Value", session.NotifyDrawerBottom);
												// The switch routes through OnNotifyDrawerBottom,
												// which stores the choice in the session and redraws
												// both this layout and the notification window.
												b8.AddComponentParameter(259, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool bottom) => OnNotifyDrawerBottom(bottom)));
												b8.AddAttribute(260, "ChildContent", (RenderFragment)(b9 =>
												{
													b9.AddMarkupContent(261, "\r\n\t\t\t\t\t\t\t\t\t\tВнизу\r\n\t\t\t\t\t\t\t\t\t");
												}));
												b8.CloseComponent();
											}));
											b7.CloseComponent();
										}));
										b6.CloseComponent();
										b6.AddMarkupContent(262, "\r\n\t\t\t\t\t\t\t");
										b6.OpenComponent<MudItem>(263);
										b6.AddComponentParameter(264, "xs", 12);
										b6.AddComponentParameter(265, "Class", "mud-width-full px-5");
										b6.AddAttribute(266, "ChildContent", (RenderFragment)(b7 =>
										{
											b7.OpenComponent<NotifyWindow>(267);
											// Captures the NotifyWindow instance so
											// OnNotifyDrawerBottom can ask it to refresh after the
											// anchor changes.
											b7.AddComponentReferenceCapture(268, value => notifyWindow = (NotifyWindow)value);
											b7.CloseComponent();
										}));
										b6.CloseComponent();
									}));
									b5.CloseComponent();
								}));
								b4.CloseComponent();
							}
						}));
						b3.CloseComponent();
					}
				}));
				b2.CloseComponent();
			}));
			builder.CloseComponent();
			builder.AddMarkupContent(269, "\r\n\r\n\r\n");
			builder.OpenComponent<MudAppBar>(270);
			builder.AddComponentParameter(271, "Style", "height:20px; background:#eeeeee;color:#90A4AE;");
			builder.AddComponentParameter(272, "Fixed", true);
			builder.AddComponentParameter(273, "Dense", true);
			builder.AddComponentParameter(274, "Bottom", true);
			builder.AddComponentParameter(275, "Elevation", 1);
			builder.AddAttribute(276, "ChildContent", (RenderFragment)(b2 =>
			{
				b2.OpenComponent<MudText>(277);
				b2.AddComponentParameter(278, "Typo", Typo.caption);
				b2.AddComponentParameter(279, "Class", "caption-bonus");
				b2.AddAttribute(280, "ChildContent", (RenderFragment)(b3 =>
				{
					b3.AddMarkupContent(281, "\r\n\t\t© ");
					// The year is read from the server clock on each render.
					b3.AddContent(282, DateTime.Now.ToString("yyyy"));
					b3.AddMarkupContent(283, " ООО \"ПримерСофт\"\r\n\t");
				}));
				b2.CloseComponent();
				b2.AddMarkupContent(284, "\r\n\t");
				b2.OpenComponent<MudSpacer>(285);
				b2.CloseComponent();
				b2.AddMarkupContent(286, "\r\n\t");
				b2.OpenComponent<MudText>(287);
				b2.AddComponentParameter(288, "Class", "mr-4 caption-bonus");
				b2.AddComponentParameter(289, "Typo", Typo.caption);
				b2.AddAttribute(290, "ChildContent", (RenderFragment)(b3 =>
				{
					// CurrentTime is a cached string set in OnInitializedAsync and OnUptimeNotify.
					// The clock therefore advances at the pace of the workspace's uptime event,
					// not on every render.
					b3.AddContent(291, CurrentTime);
				}));
				b2.CloseComponent();
				b2.AddMarkupContent(292, "\r\n\r\n\t");
				b2.OpenComponent<MudText>(293);
				b2.AddComponentParameter(294, "Typo", Typo.caption);
				b2.AddComponentParameter(295, "Class", "caption-bonus");
				b2.AddAttribute(296, "ChildContent", (RenderFragment)(b3 =>
				{
					b3.AddMarkupContent(297, "\r\n\t\tверсия ");
					// Formatted once in OnInitializedAsync from workSpace.AppVersion.
					b3.AddContent(298, versionApp);
				}));
				b2.CloseComponent();
				// Host, database and user name of the active connection, shown only when the
				// database is enabled and connection parameters exist.
				if (dbe.dbEnabled && dbe.ConnectParams != null)
				{
					b2.OpenComponent<MudText>(299);
					b2.AddComponentParameter(300, "Typo", Typo.caption);
					b2.AddComponentParameter(301, "Class", "pl-4 caption-bonus");
					b2.AddAttribute(302, "ChildContent", (RenderFragment)(b3 =>
					{
						b3.AddMarkupContent(303, "\r\n\t\t\tSERVER: ");
						b3.AddContent(304, dbe.ConnectParams.Host);
						b3.AddContent(305, "  ");
						b3.AddContent(306, dbe.ConnectParams.Database);
						b3.AddContent(307, "  ");
						b3.AddContent(308, dbe.ConnectParams.Username);
					}));
					b2.CloseComponent();
				}
				// License section: nothing when there is no license manager, a 'license control
				// disabled' line when TurnedOff, otherwise the license server name or a not-set
				// label.
				if (workSpace?.LicenseGARVANEXManager != null)
				{
					if (!workSpace.LicenseGARVANEXManager.TurnedOff)
					{
						b2.OpenComponent<MudText>(309);
						b2.AddComponentParameter(310, "Typo", Typo.caption);
						b2.AddComponentParameter(311, "Class", "pl-4 caption-bonus");
						b2.AddAttribute(312, "ChildContent", (RenderFragment)(b3 =>
						{
							b3.AddMarkupContent(313, "\r\n\t\t\t\tСервер лицензий: ");
							// Coalescing to an empty string lets Empty() run on a missing server
							// name, so null and empty both produce the not-set label.
							b3.AddContent(314, (workSpace?.LicenseGARVANEXManager?.GCCServer ?? "").Empty() ? "НЕ ЗАДАН" : workSpace.LicenseGARVANEXManager.GCCServer);
						}));
						b2.CloseComponent();
						// With a server configured, an 'unavailable' marker is added when the
						// manager is not Enabled. It is followed by an icon for Unlimited or the
						// numeric LicensesCount, which falls back to 0 if the manager reference is
						// null at that point.
						if (!(workSpace?.LicenseGARVANEXManager?.GCCServer ?? "").Empty())
						{
							if (!workSpace.LicenseGARVANEXManager.Enabled)
							{
								b2.OpenComponent<MudText>(315);
								b2.AddComponentParameter(316, "Typo", Typo.caption);
								b2.AddComponentParameter(317, "Class", "pl-4 caption-bonus");
								b2.AddAttribute(318, "ChildContent", (RenderFragment)(b3 =>
								{
									b3.AddMarkupContent(319, "\r\n\t\t\t\t\t\t!! НЕДОСТУПЕН !!\r\n\t\t\t\t\t");
								}));
								b2.CloseComponent();
							}
							if (workSpace.LicenseGARVANEXManager.Unlimited)
							{
								b2.OpenComponent<MudStack>(320);
								b2.AddComponentParameter(321, "Row", true);
								b2.AddAttribute(322, "ChildContent", (RenderFragment)(b3 =>
								{
									b3.OpenComponent<MudText>(323);
									b3.AddComponentParameter(324, "Typo", Typo.caption);
									b3.AddComponentParameter(325, "Class", "pl-4 caption-bonus");
									b3.AddAttribute(326, "ChildContent", (RenderFragment)(b4 =>
									{
										b4.AddMarkupContent(327, " Кол-во лицензий: ");
									}));
									b3.CloseComponent();
									b3.AddMarkupContent(328, "\r\n\t\t\t\t\t\t");
									b3.OpenComponent<MudIcon>(329);
									b3.AddComponentParameter(330, "Color", Color.Default);
									b3.AddComponentParameter(331, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20.22 6.86c-2-.6-4.06-.04-5.39 1.29L12 10.66 10.48 12h.01L7.8 14.39c-.81.81-1.95 1.15-3.12.92-1.25-.25-2.28-1.25-2.57-2.49-.52-2.23 1.16-4.2 3.29-4.2.91 0 1.76.35 2.44 1.03l.47.41c.38.34.95.34 1.33 0 .45-.4.45-1.1 0-1.5l-.42-.36C8.2 7.18 6.84 6.62 5.4 6.62 2.42 6.620 9.04 0 12s2.42 5.38 5.4 5.38c1.44 0 2.8-.56 3.77-1.53l2.83-2.5.01.01L13.52 12h-.01l2.69-2.39c.81-.81 1.95-1.15 3.12-.92 1.25.25 2.28 1.25 2.57 2.49.52 2.23-1.16 4.2-3.29 4.2-.9 0-1.76-.35-2.44-1.03l-.48-.42c-.38-.34-.95-.34-1.33 0-.45.4-.45 1.1 0 1.5l.42.37c1.02 1.01 2.37 1.57 3.82 1.57 3.27 0 5.86-2.9 5.33-6.25-.3-1.99-1.77-3.69-3.7-4.26z\"/>");
									b3.AddComponentParameter(332, "Size", Size.Small);
									b3.AddComponentParameter(333, "Class", "caption-bonus");
									b3.CloseComponent();
								}));
								b2.CloseComponent();
							}
							else
							{
								b2.OpenComponent<MudText>(334);
								b2.AddComponentParameter(335, "Typo", Typo.caption);
								b2.AddComponentParameter(336, "Class", "pl-4 caption-bonus");
								b2.AddAttribute(337, "ChildContent", (RenderFragment)(b3 =>
								{
									b3.AddMarkupContent(338, "\r\n\t\t\t\t\t\tКол-во лицензий: ");
									b3.AddContent(339, workSpace?.LicenseGARVANEXManager?.LicensesCount ?? 0);
								}));
								b2.CloseComponent();
							}
						}
					}
					else
					{
						b2.OpenComponent<MudText>(340);
						b2.AddComponentParameter(341, "Typo", Typo.caption);
						b2.AddComponentParameter(342, "Class", "pl-4 caption-bonus");
						b2.AddAttribute(343, "ChildContent", (RenderFragment)(b3 =>
						{
							b3.AddMarkupContent(344, "\r\n\t\t\t\tКонтроль лицензий отключен\r\n\t\t\t");
						}));
						b2.CloseComponent();
					}
				}
				// PostgreSQL estimate menu: the activator shows GetStatusText, and a left click
				// opens one menu item per string in Messages.
				if (currentPgConfigEstimate != null)
				{
					b2.OpenComponent<MudMenu>(345);
					b2.AddComponentParameter(346, "Dense", true);
					b2.AddComponentParameter(347, "ActivationEvent", MouseEvent.LeftClick);
					b2.AddAttribute(348, "ActivatorContent", (RenderFragment)(b3 =>
					{
						b3.OpenComponent<MudText>(349);
						b3.AddComponentParameter(350, "Typo", Typo.caption);
						b3.AddComponentParameter(351, "Class", "pl-4 caption-bonus");
						b3.AddAttribute(352, "ChildContent", (RenderFragment)(b4 =>
						{
							b4.AddContent(353, "postgres: " + currentPgConfigEstimate.GetStatusText());
						}));
						b3.CloseComponent();
					}));
					b2.AddAttribute(354, "ChildContent", (RenderFragment)(b3 =>
					{
						foreach (string msg in currentPgConfigEstimate.Messages)
						{
							b3.OpenComponent<MudMenuItem>(355);
							b3.AddAttribute(356, "ChildContent", (RenderFragment)(b4 =>
							{
								b4.AddContent(357, msg);
							}));
							b3.CloseComponent();
						}
					}));
					b2.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Redraw entry for handlers that may run on workspace, timer or database threads:
		/// InvokeAsync schedules StateHasChanged on the component's dispatcher. The returned task
		/// is not awaited, so a failing render is not observed here; the catch covers only
		/// exceptions thrown synchronously by the call.
		/// </summary>
		public void Refresh(string source = "")
		{
			try
			{
				InvokeAsync(StateHasChanged);
			}
			catch { }
		}

		/// <summary>
		/// The monitor state is only read during rendering, so a redraw is enough to update the
		/// monitor alert.
		/// </summary>
		private void OnMonitorStatusChanged(object? sender, EventArgs eArgs) => Refresh("OnMonitorStatusChanged");

		private string sessionValue { get; set; }

		private string s { get; set; }

		/// <summary>
		/// Latch for OnReload. Once a non-navigation reload sets it, every later OnReload call for
		/// this instance, navigation included, only logs and returns.
		/// </summary>
		private bool GameOver = false;
		private string CurrentTime { get; set; }
		private string CurrentPGTime { get; set; }

		private bool showEmergency { get; set; }


		/// <summary>
		/// Echoes the event name to standard output and as an error snackbar.
		/// </summary>
		private void OnSomeEvent(string eventName)
		{
			System.Console.WriteLine("MainLayout.Event " + eventName);
			Snackbar.Add(eventName, Severity.Error);
		}



		private void OnMouseDown(MouseEventArgs args)
		{
		}
		/// <summary>
		/// Перезагрузка страницы. Если onNavigation == true - переход по ссылке
		/// </summary>
		/// <param name="onNavigation"></param>
		private void OnReload(bool onNavigation)
		{
			// When latched, the log line carries the username and the remote IP from ConnectInfo,
			// and CurrentPage and BeforeUnloadEvent are left untouched.
			if (GameOver)
			{
				CommonData.ConsoleInfo("Mainlayout Game Over!  " + session.Username + " " + session.ConnectInfo.RemoteIpAddress, LogLevel.Information);
				return;
			}

			GameOver = !onNavigation;

			// The new page name is the last segment that CommonFunc.SplitAddress returns for the
			// current URI, so the indexing needs at least one segment.
			string[] aa = CommonFunc.SplitAddress(navigator.Uri);
			int iLast = aa.Count();
			string newPage = aa[iLast - 1];

			// In development mode a non-navigation reload is announced with the old page, the new
			// page and the full URI, before CurrentPage is overwritten.
			if (workSpace.IsDevelopment)
			{
				if (!onNavigation)
				{
					Snackbar.Add($"RELOAD!!! onNavigation: {onNavigation} Current(old)Page: {CurrentPage} NewPage: {newPage} navigator.Uri: {navigator.Uri}", Severity.Normal);
				}

				if (!onNavigation)
				{
					if (newPage == "console")
					{
					}
				}
			}
			CurrentPage = newPage;

			// A preceding OnBeforeUnload marks this reload as a browser refresh. It is logged,
			// shown to sessions with Chummy set, and the flag is cleared so one unload is reported
			// once.
			if (BeforeUnloadEvent)
			{
				System.Console.WriteLine("REFRESH BUTTON (" + session.Username + ")!");
				if (session.Chummy)
				{
					Snackbar.Add("REFRESH BUTTON (" + session.Username + ")!", Severity.Normal);
				}

				BeforeUnloadEvent = false;
			}
		}
		/// <summary>
		/// Raises the static flag that the next OnReload consumes; the debug snackbar appears only
		/// for Chummy sessions.
		/// </summary>
		private void OnBeforeUnload(bool onNavigation)
		{
			BeforeUnloadEvent = true;
			if (session.Chummy)
			{
				Snackbar.Add($"BEFORE UNLOAD onNavigation: {onNavigation} CurrentPage: {CurrentPage} navigator.Uri: {navigator.Uri}", Severity.Info);
			}
		}


		/// <summary>
		/// Navigates within the circuit to the file repository page.
		/// </summary>
		private void OpenFileRepo()
		{
			navigator.NavigateTo("/console/filesrepo");
		}


		/// <summary>
		/// Runs whenever the layout receives parameters again, such as a new Body after navigation;
		/// recovering the boundary there lets the next page render in place of the earlier error
		/// content.
		/// </summary>
		protected override void OnParametersSet()
		{
			if (errorBoundary is not null)
			{
				errorBoundary.Recover();
			}
		}

		/// <summary>
		/// Public counterpart of the recovery in OnParametersSet, for callers holding a reference
		/// to the layout.
		/// </summary>
		public void Recover()
		{
			if (errorBoundary is not null)
			{
				errorBoundary.Recover();
			}
		}
		/// <summary>
		/// Stores the anchor choice, redraws the layout so the drawer moves, then refreshes the
		/// window if it has been captured.
		/// </summary>
		private void OnNotifyDrawerBottom(bool bottom)
		{
			session.NotifyDrawerBottom = bottom;
			Refresh();
			notifyWindow?.Refresh();
		}
		/// <summary>
		/// Timer-driven offer to purge the legacy installed-software table. The workspace semaphore
		/// serializes requests: it is awaited first, and the outer finally releases it unless the
		/// user confirmed. On confirmation the background task's finally releases it instead. Being
		/// async void, exceptions here do not reach the event's raiser.
		/// </summary>
		private async void DeleteOldDataRequest(object? sender, EventArgs eargs)
		{
			// Becomes true only after confirmation, telling the outer finally that the background
			// task now owns the semaphore release.
			bool processing = false;
			await workSpace.DeleteOldDataSemaphore.WaitAsync();
			try
			{
				// Returning inside the try still runs the outer finally, which releases the
				// semaphore because processing is false.
				if (workSpace.DeleteOldDataProcessing) // Уже обрабатываем
					return;
				// Connection for the table checks, disposed by using; the checks run only when the
				// result succeeded and carries a connection.
				using (ConnectionResult con = await workSpace.PgEngine.ConnectionManager.GetConnectionAsync("DeleteOldDataRequest"))
				{
					if (con.IsSuccess && con.Connection != null)
					{
						var info = Data.DBUpdate.ActualStructure.GetLastVersion(workSpace.PgEngine, CommonData.AppVersionInfo, CommonData.EnvironmentMode, logger);
						// Uses the date of the last structure update from GetLastVersion. A null
						// date counts as now, which gives 0 days and skips the offer. Example: an
						// update 5 days ago gives 5 > 3 and the checks run; 2 days ago does not.
						if ((DateTime.Now - (info.Item2 ?? DateTime.Now)).TotalDays > 3) // Меньше трёх дней после последнего обновления не трогаем
						{
								workSpace.DeleteOldDataProcessing = true;
								// The dialog is offered only if host_instproduct exists and has
								// rows, no migration is pending, and both installed and
								// host_installed_product have rows.
								if (workSpace.PgEngine.FoundTable("host_instproduct", con.Connection))
									if (workSpace.PgEngine.TableHasData("host_instproduct", con.Connection))
										if (!workSpace.PgEngine.NeedMigration(con.Connection))
											if (workSpace.PgEngine.TableHasData("installed", con.Connection))
												if (workSpace.PgEngine.TableHasData("host_installed_product", con.Connection))
													{
														var parameters = new DialogParameters();
														parameters.Add("ContentText", "Можно удалить старые данные об установленном ПО (в таблицах старого формата, они уже не нужны, только занимают место на диске). Удаляем?");
														parameters.Add("CancelButtonText", "Нет");
														parameters.Add("OKButtonText", "Да, удаляем");
														parameters.Add("Color", Color.Info);

														var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraSmall };
														// Waits for the confirmation dialog; a null result
														// or a cancel takes the decline branch.
														var dialog = await DialogService.ShowAsync<ConfirmDialog>("Внимание!", parameters, options);
														var result = await dialog.Result;
														if (result != null && !result.Canceled)
														{
															// Set before the task is started, so the outer
															// finally skips its release even though this method
															// returns before the delete completes.
															processing = true;
															// Запускаем в отдельном потоке!
															_ = Task.Run(async () =>
															{
																bool success = false;
																try
																{
																	// A separate Npgsql connection serves the delete and
																	// is disposed by using. A null connection shows an
																	// error snackbar and returns, and the finally below
																	// still runs.
																	using (NpgsqlConnection conn = await workSpace.PgEngine.GetFreelanceConnection(90))
																	{
																		if (conn == null)
																		{
																			Snackbar.Add("Не удалось получить подключение к БД. Попробуйте позже.", Severity.Error);
																			return;
																		}
																		// Removes every row of host_instproduct. An
																		// exception from ExecuteNonQuery is shown with its
																		// message and not rethrown, so the finally runs
																		// normally.
																		string SQL = "DELETE FROM host_instproduct;";

																		using (NpgsqlCommand cmd = new NpgsqlCommand(SQL, conn))
																		{
																			try
																			{
																				cmd.ExecuteNonQuery();
																			}
																			catch (Exception ex)
																			{
																				// Маловероятно, но возможно
																				Snackbar.Add("Не получилось удалить старые данные: " + ex.Message + ". Попробуйте немного позже.", Severity.Error);
																			}
																		}
																	}
																}
																finally
																{
																	// Clears the processing flag and redraws. While
																	// success is false it reschedules the timer as a
																	// one-shot three hours ahead, since the infinite
																	// period prevents repeats. It then releases the
																	// semaphore, ignoring a release failure.
																	workSpace.DeleteOldDataProcessing = false;
																	Refresh();
                                                                    if (!success)
																		workSpace.DeleteOldDataTimer.Change(TimeSpan.FromHours(3), Timeout.InfiniteTimeSpan);
																	try
																	{
																		workSpace.DeleteOldDataSemaphore.Release();
																	}
																	catch { }
																}
															});
														}
														else
														{
															// Declining also reschedules a single retry three
															// hours ahead and clears the processing flag.
															workSpace.DeleteOldDataTimer.Change(TimeSpan.FromHours(3), Timeout.InfiniteTimeSpan);
															workSpace.DeleteOldDataProcessing = false;
														}
													}
												}
										Refresh();
									}
					}
				}
			finally
			{
				try
				{
					// Released here only when the background task did not take ownership; a
					// failure of Release is ignored.
					if (!processing)
						workSpace.DeleteOldDataSemaphore.Release();
				} catch { }
			}
		}


		/// <summary>
		/// The first render does nothing. Later renders perform a pending browser reload requested
		/// by OnDBSettingsUpdatedNotify.
		/// </summary>
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{

			}
			else
			{
				if (NeedReload)
				{
					try
					{
						// Calls the browser-side Reload function, ignoring JavaScript errors, then
						// clears the request so the reload is asked for once.
						await JsService.JsRuntime.InvokeVoidAsyncIgnoreErrors("Reload");
					}
					catch { }
					NeedReload = false;
				}
			}
		}

		private string versionApp { get; set; }
		/// <summary>
		/// Prepares the layout: closes the drawer, creates the logger, builds the version label,
		/// reports a recent crash once, attaches the event handlers, marks the session as wanting
		/// authorization, and computes the license message before the first Refresh.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			CommonData.LogWarning($"MainLayout OnInitialized {session.SessionId}{(session.Authorized ? session.Username : "")}");

			// Every new layout starts with the navigation drawer collapsed to its mini width.
			session.IsNavMenuDrawerOpened = false;

			logger = loggerFactory?.CreateLogger<MainLayout>();

			exceptService.OnException += OnException;

			// Example: an AppVersion of 2.1 gives the label V2.1; a null version gives the fixed
			// NO VERSION text.
			versionApp = workSpace.AppVersion == null ? "NO VERSION" : $"V{workSpace.AppVersion}";


			// Process-wide handler. It fires for an unhandled exception from any session, and each
			// initialized layout adds one handler until it is disposed. Everything inside is caught
			// so the handler itself never throws.
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
			// Runs only when the workspace holds a last event and the session is flagged as
			// started after a killed process; the session flag is cleared first so the warning
			// appears once.
			if (workSpace.LastEvent != null && session.AfterKilledProcess)
			{
				session.AfterKilledProcess = false;

				var abortDate = workSpace.LastEvent.LogDate ?? DateTime.Now;
				// A missing log date counts as now. Example: a crash 7 minutes ago gives 7 < 10,
				// so both snackbars are shown; 15 minutes ago shows nothing, but the event is
				// still discarded below.
				if ((DateTime.Now.Subtract(abortDate)).TotalMinutes < 10) // Показываем только если в течение последних 10 минут был сбой
				{
					Snackbar.Add("Внимание!!! Приложение загружено после некорректного завершения работы " + abortDate.ToString("yyyy-MM-dd HH:mm") + "!", Severity.Warning);
					Snackbar.Add(workSpace.LastEvent.LogText ?? "", Severity.Warning);
				}

				// Clearing the event keeps later layouts that read this workspace object from
				// showing the same crash again.
				workSpace.LastEvent = null;
			}

			CurrentTime = GetCurrentTime();

			navigator.LocationChanged += LocationChanged;

			// The LittleChecker notification is attached only when Program.MainLayoutLoadingError
			// is set, and it only triggers a redraw.
			if (Program.MainLayoutLoadingError)
			{
				workSpace.LittleChecker.SomeNotify += NeedRefreshNotify;
			}
			workSpace.UptimeNotify += OnUptimeNotify;
			workSpace.DBSettingsUpdatedNotify += OnDBSettingsUpdatedNotify;
			workSpace.RefreshNotify += NeedRefreshNotify;
			workSpace.MonitorStatusChangedNotify += OnMonitorStatusChanged;
			workSpace.SettingsUpdatedNotify += OnSettingsUpdated;
			workSpace.EmergencyNotify += OnEmergencyNotify;
			workSpace.DisconnectNotify += OnDisconnectNotify;
			workSpace.ReconnectNotify += OnReconnectNotify;
			workSpace.NeedErrorNotify += CauseAnError;
			workSpace.UserConnectNotify += NeedRefreshNotify;

			workSpace.RepoRemovedNotify += OnRepoRemoved;
			workSpace.UserDeletedNotify += OnUserDeleted;
			workSpace.UserPermissionsChangedNotify += OnUserPermissionsChanged;
			workSpace.RestartMonitorNotify += OnRestartMonitorNotify;
			workSpace.RestartConsoleNotify += OnRestartConsoleNotify;
			workSpace.LicenseManagerUpdateNotify += OnLicenseManagerUpdateNotify;
			workSpace.LicenseCountNotify += OnLicenseCountNotify;

			// Both a license-manager enable change and host diagram updates recompute the license
			// message, because host counts feed its shortage comparison.
			workSpace.LicenseManagerEnabledNotify += LicenseInfoUpdate;
			workSpace.HostDiagram.OnDataUpdate += LicenseInfoUpdate;


			workSpace.DeleteOldDataTimerNotify += DeleteOldDataRequest;

			// The connection-manager events carry PostgreSQL configuration estimates and warnings
			// about too many clients.
			dbe.PgEngine.ConnectionManager.PgConfigEstimateNotify += OnPgConfigEstimateNotify;

			dbe.PgEngine.ConnectionManager.TooManyClientNotify += OnTooManyClientNotify;
			session.ForcedCloseNotify += OnSessionForcedCloseNotify;

			dbe.PgEngine.DBErrorNotify += OnDBErrorNotify;

			// JSNotificator events are static and reach every layout, so their handlers filter on
			// the username carried in the event data.
			JSNotificator.BeforeUnloadNotify += OnBeforeUnloadNotify;
			JSNotificator.ReloadPageNotify += OnReloadPageNotify;

			// Marks that this session expects authorization before the first redraw.
			session.WantAuthorized = true;

			GetLicenseMessage();

			await base.OnInitializedAsync();
			Refresh();

		}

		/// <summary>
		/// Detaches the handlers added in OnInitializedAsync, so that long-lived sources such as
		/// the workspace and the static notifier stop calling into this component after it leaves
		/// the render tree.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed) return;
			navigator.LocationChanged -= LocationChanged;
			workSpace.UptimeNotify -= OnUptimeNotify;
			workSpace.DBSettingsUpdatedNotify -= OnDBSettingsUpdatedNotify;
			workSpace.RefreshNotify -= NeedRefreshNotify;
			workSpace.SettingsUpdatedNotify -= OnSettingsUpdated;
			workSpace.MonitorStatusChangedNotify -= OnMonitorStatusChanged;
			workSpace.EmergencyNotify -= OnEmergencyNotify;
			workSpace.NeedErrorNotify -= CauseAnError;
			workSpace.UserConnectNotify -= NeedRefreshNotify;
			workSpace.DisconnectNotify -= OnDisconnectNotify;
			workSpace.ReconnectNotify -= OnReconnectNotify;
			workSpace.RepoRemovedNotify -= OnRepoRemoved;
			workSpace.UserDeletedNotify -= OnUserDeleted;
			workSpace.UserPermissionsChangedNotify -= OnUserPermissionsChanged;
			workSpace.RestartMonitorNotify -= OnRestartMonitorNotify;
			workSpace.RestartConsoleNotify -= OnRestartConsoleNotify;

			workSpace.LicenseManagerUpdateNotify -= OnLicenseManagerUpdateNotify;
			workSpace.LicenseCountNotify -= OnLicenseCountNotify;
			workSpace.LicenseManagerEnabledNotify -= LicenseInfoUpdate;
			workSpace.HostDiagram.OnDataUpdate -= LicenseInfoUpdate;
			workSpace.DeleteOldDataTimerNotify -= DeleteOldDataRequest;

			exceptService.OnException -= OnException;
			AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
			dbe.PgEngine.ConnectionManager.PgConfigEstimateNotify -= OnPgConfigEstimateNotify;
			dbe.PgEngine.ConnectionManager.TooManyClientNotify -= OnTooManyClientNotify;
			session.ForcedCloseNotify -= OnSessionForcedCloseNotify;
			dbe.PgEngine.DBErrorNotify -= OnDBErrorNotify;
			JSNotificator.BeforeUnloadNotify -= OnBeforeUnloadNotify;
			JSNotificator.ReloadPageNotify -= OnReloadPageNotify;
			IsDisposed = true;
		}

		/// <summary>
		/// Writes the exception text to the log, records it as a KilledProcess event in the
		/// workspace log with Environment.UserDomainName, and shows it as an error snackbar in this
		/// session.
		/// </summary>
		private void OnUnhandledException(object? sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				CommonData.LogErrorPlus($"!!! EXCEPTION: {e.ExceptionObject}");
				workSpace?.Log(CONSOLE_EVENT.KilledProcess, e.ExceptionObject.ToString() ?? "", "", Environment.UserDomainName);
				Snackbar.Add($"!!! EXCEPTION: {e.ExceptionObject}", Severity.Error);
			}
			catch {}
		}

		/// <summary>
		/// The estimate arrives as the sender. A status code above zero adds an informational
		/// snackbar. A sender of another type leaves the previous estimate in place but still
		/// triggers a redraw.
		/// </summary>
		private void OnPgConfigEstimateNotify(object? sender, EventArgs eargs)
		{
			PgConfigEstimate? estimate = sender as PgConfigEstimate;
			if (estimate != null)
			{
				currentPgConfigEstimate = estimate;
				if (estimate?.StatusCode > 0)
					Snackbar.Add("Обратите внимание на оценку конфигурации postgresql", Severity.Info);
			}
			Refresh();
		}

		private void OnTooManyClientNotify(object? sender, EventArgs eargs)
		{
			// Adds a persistent error notification for the current user instead of a transient
			// snackbar.
			notifyService.AddNotify("Сервис подключений к БД", "Слишком много подключений к серверу postgres!!", Severity.Error, true, false, session.Username, session.Username);
		}

		/// <summary>
		/// The sender carries the navigation flag as a boxed bool, and the event data must name
		/// this session's user; other sessions' events are ignored.
		/// </summary>
		private void OnBeforeUnloadNotify(object? sender, EventArgs eargs)
		{
			bool wpageNavigation = false;
			if ((sender is bool) && eargs is DataEventArgs args && args != null && args.Username == session.Username)
			{
				wpageNavigation = (bool)sender;
				OnBeforeUnload(wpageNavigation);
			}
		}

		/// <summary>
		/// Same filtering as OnBeforeUnloadNotify: a boxed bool sender and a matching username are
		/// required before OnReload runs.
		/// </summary>
		private void OnReloadPageNotify(object? sender, EventArgs eargs)
		{
			bool pageNavigation = false;
			if ((sender is bool) && eargs is DataEventArgs args && args != null && args.Username == session.Username)
			{
				pageNavigation = (bool)sender;
				OnReload(pageNavigation);
			}
		}

		/// <summary>
		/// Toggles the notification drawer flag that BuildRenderTree checks.
		/// </summary>
		private void ShowNotifications()
		{
			session.IsNotifyDrawerOpened = !session.IsNotifyDrawerOpened;

			Refresh();
		}
		/// <summary>
		/// The debug snackbar appears only for Chummy sessions; the redraw is marshalled through
		/// InvokeAsync in the same way as Refresh.
		/// </summary>
		public void HandleCircuitsChanged(object? sender, EventArgs args)
		{
			if (session.Chummy)
			{
				Snackbar.Add("HandleCircuitsChanged", Severity.Info);
			}

			InvokeAsync(() => StateHasChanged());
		}
		private string LicenseMessage { get; set; }
		/// <summary>
		/// Recomputes the license text before redrawing so the alert shows the new value.
		/// </summary>
		private void LicenseInfoUpdate(object? sender, EventArgs eargs)
		{
			GetLicenseMessage();
			Refresh();
		}

		/// <summary>
		/// Derives the license alert text, starting from empty. It returns early with no message
		/// when there is no manager or the manager is Unlimited. The checks then run in priority
		/// order: server not configured, server unavailable, demo mode, and finally a comparison of
		/// the license count with the host count.
		/// </summary>
		private void GetLicenseMessage()
		{
			LicenseMessage = "";
			if (workSpace.LicenseGARVANEXManager == null)
				return;
			if (workSpace.LicenseGARVANEXManager.Unlimited)
				return;
			if (workSpace.LicenseGARVANEXManager.GCCServer.Empty())
				LicenseMessage = "Не настроено подключение к серверу лицензий. Демо-режим.";
			else
				if (!workSpace.LicenseGARVANEXManager.Enabled)
				LicenseMessage = "Сервер лицензий недоступен. Демо-режим";
			else
					if (workSpace.LicenseGARVANEXManager.Demo)
				LicenseMessage = "Демо-режим. Отсутствуют лицензии, необходимые для работы приложения";
			else
			{
				int licensesCount = workSpace.LicenseGARVANEXManager.LicensesCount;
				// Host count is the sum of the first two HostDiagram data values, cast to int; the
				// data must hold at least two entries.
				int hostValue = (int)workSpace.HostDiagram.data[0] + (int)workSpace.HostDiagram.data[1];
				if (licensesCount == 0)
					LicenseMessage = "Отсутствуют лицензии, необходимые для работы приложения";
				// Evaluated after the zero check, so it can overwrite that text. Example: 0
				// licenses and hosts 2 + 1 give 0 < 3, so the shortage text wins. With 0 licenses
				// and no hosts, the missing-licenses text stays. 10 licenses for 11 hosts gives
				// the shortage text.
				if (licensesCount < hostValue)
					LicenseMessage = "Недостаточно лицензий, необходимых для полноценной работы приложения";
			}
		}


		/// <summary>
		/// Signs out an authorized session, then navigates to the root with a forced full page load
		/// in every case, so the whole client state is rebuilt.
		/// </summary>
		private void SignOut(string reason)
		{
			if (session.Authorized)
			{
				session.SignOut(reason);

				Refresh("SignOut");
			}
			navigator.NavigateTo("/", true);
			Refresh("SignOut");
		}
		bool Restarting { get; set; } = false;
		/// <summary>
		/// Errors reported through the exception notification service are shown as error snackbars.
		/// </summary>
		private void OnException(object? sender, string e)
		{
			Snackbar.Add(e, Severity.Error);
		}
		/// <summary>
		/// The sender may carry a reason string. The notification appears first, then after five
		/// seconds the session is signed out, which lets the user read the notice. Example: sender
		/// "timeout" appends that reason in parentheses to the message.
		/// </summary>
		private async void OnSessionForcedCloseNotify(object? sender, EventArgs eargs)
		{
			string closeReason = string.Empty;
			if (sender is string reason)
				closeReason = reason;
			notifyService.AddNotify(string.Empty, $"Эта сессия {session.Username} будет закрыта" + (closeReason.Empty() ? "" : "(" + closeReason + ")"), Severity.Error, true, false, session.Username, session.Username);
			await Task.Delay(5000);
			SignOut("OnUserDeleted");
		}

		/// <summary>
		/// Recomputes the license text, adds a persistent notice for the current user, and redraws.
		/// </summary>
		private void OnLicenseCountNotify(object? sender, EventArgs args)
		{
			GetLicenseMessage();
			notifyService.AddNotify("", "Количество лицензий изменилось!", Severity.Info, true, false, session.Username, session.Username);
			Refresh("OnLicenseCountNotify");
		}
		/// <summary>
		/// Same sequence as OnLicenseCountNotify, but the notice reports that the license-manager
		/// connection was refreshed.
		/// </summary>
		private void OnLicenseManagerUpdateNotify(object? sender, EventArgs args)
		{
			GetLicenseMessage();
			notifyService.AddNotify("", "Обновилось подключение к менеджеру лицензий!", Severity.Info, true, false, session.Username, session.Username);
			Refresh("OnLicenseManagerUpdateNotify");
		}

		/// <summary>
		/// Only point after initialization where the bottom-bar clock string changes.
		/// </summary>
		private void OnUptimeNotify(object? sender, EventArgs args)
		{
			CurrentTime = GetCurrentTime();
			Refresh("OnUptimeNotify");
		}
		/// <summary>
		/// Adds two persistent error notices, redraws so the disconnected alert appears, and
		/// navigates to the root page inside the circuit without a forced reload.
		/// </summary>
		private void OnDisconnectNotify(object? sender, EventArgs args)
		{
			notifyService.AddNotify("Сервис подключений к БД", "Соединение с БД потеряно!", Severity.Error, true, false, session.Username, session.Username);
			notifyService.AddNotify("Сервис подключений к БД", "Доступ ко всем основным функция отключен", Severity.Error, true, false, session.Username, session.Username);
			Refresh("DisconnectNotify");
			navigator.NavigateTo("/");
		}
		/// <summary>
		/// After reconnecting, redraws and returns to the root page, which clears the disconnected
		/// alert.
		/// </summary>
		private void OnReconnectNotify(object? sender, EventArgs args)
		{
			Refresh("ReconnectNotify");
			navigator.NavigateTo("/");
		}
		private void OnRestartMonitorNotify(object? sender, EventArgs args)
		{
			// The notice is added only when the event data is a bool. The initiating username is
			// omitted when it is empty or equals the literal used for a not-signed-in user.
			if (args is DataEventArgs deArgs && deArgs.EventData is bool isCurrent)
			{
				notifyService.AddNotify("", $"Команда на перезапуск службы монитора отправлена {(deArgs.Username.Empty() || deArgs.Username == "Войти" ? "" : "(" + deArgs.Username + ")")} ", Severity.Warning, true, false, session.Username, session.Username);
			}
			Refresh("ReconnectNotify");
		}
		/// <summary>
		/// With DataEventArgs the restart is announced as a persistent notice naming the initiator;
		/// any other argument type produces a plain warning snackbar.
		/// </summary>
		private void OnRestartConsoleNotify(object? sender, EventArgs args)
		{
			if (args is DataEventArgs deArgs)
			{
				notifyService.AddNotify("", $"Служба ЦОК будет перезапущена ({deArgs.Username})", Severity.Warning, true, false, session.Username, session.Username);
			}
			else
				Snackbar.Add("Служба ЦОК будет перезапущена ", Severity.Warning);
		}
		/// <summary>
		/// Shared redraw handler attached to several workspace events.
		/// </summary>
		private void NeedRefreshNotify(object? sender, EventArgs args)
		{
			Refresh("NeedRefreshNotify");
		}


		/// <summary>
		/// Returns the day, month and two-digit year, then the 24-hour time, followed by two
		/// trailing spaces that pad it in the bottom bar.
		/// </summary>
		private string GetCurrentTime()
		{
			return $"{DateTime.Now:dd.MM.yy HH:mm}  ";
		}

		private void OnDBErrorNotify(object? sender, EventArgs eArgs)
		{
			// A DB error message arrives as the sender string and is shown only while
			// workSpace.NoProduction is true.
			if (sender is string errMessage)
			{
				if (workSpace.NoProduction)
					Snackbar.Add("Ошибка модуля БД: " + errMessage, Severity.Error);
			}
		}


		private async void OnRepoRemoved(object? sender, EventArgs eArgs)
		{
			// Acts only on a REPO_REMOVED internal event carrying an int repository id. Removals
			// by other users are announced with the repository name if the buffer with that id is
			// still present. The redraw happens in every matching case.
			if (eArgs is DataEventArgs deArgs && deArgs.InternalEvent == INTERNAL_EVENT.REPO_REMOVED && deArgs.EventData is int repoId)
			{
				if (deArgs.Username != session.Username)
				{
					var buf = manager.buffers.Values.ToList().Find(a => a.Id == repoId);
					if (buf != null)
					{
						Snackbar.Add("Удален репозиторий " + buf.Name, Severity.Normal);
					}
				}
				Refresh("RepoRemovedNotify");
			}
		}


		private void CauseAnError(object? sender, EventArgs e)
		{
			// When the sender is exactly the string MainLayout, the integer division by zero
			// throws DivideByZeroException inside this handler, so the exception goes back to
			// whoever raised NeedErrorNotify.
			if (sender is string errorSource && errorSource == "MainLayout")
			{
				int a = 5;
				int b = 0;


				int c = a / b;
			}
		}

		private void LocationChanged(object? sender, Microsoft.AspNetCore.Components.Routing.LocationChangedEventArgs e)
		{
			// Intercepted navigations, such as link clicks, are labelled HTML and programmatic
			// ones code. OnReload(true) then updates CurrentPage unless the GameOver latch is set.
			string div = e.IsNavigationIntercepted ? "HTML" : "code";
			string text = "NAVIGATION>> source: " + div + " to " + e.Location;

			System.Console.WriteLine(text);
			OnReload(true);

		}

		public void OnEmergencyNotify(object? sender, EventArgs args)
		{
			// Activation shows a warning naming the emergency user. Deactivation clears every
			// visible snackbar, shows an informational one and hides the emergency indicator.
			if (args is DataEventArgs deArgs && deArgs != null)
			{
				if (workSpace.EmergencyActivated)
				{
					Snackbar.Add("Режим немедленного выхода активирован " + workSpace.EmergencyUser, Severity.Warning);
				}
				else
				{
					Snackbar.Clear();
					Snackbar.Add("Режим немедленного выхода ОТКЛЮЧЕН", Severity.Info);
					showEmergency = false;
				}
			}
		}

		public void OnSettingsUpdated(object? sender, EventArgs args)
		{
			if (args is DataEventArgs deArgs && deArgs != null)
			{
				// Only console parameter changes made by another user are announced, using the
				// parameter's display name.
				if (deArgs.EventData is ConsoleParam parameter && deArgs.Username != session.Username)
				{
					Snackbar.Add("Пользователь " + deArgs.Username + " изменил значение параметра " + parameter.Displayname, Severity.Info);
				}
			}
		}

		/// <summary>
		/// If the deleted user is this session's user, two error snackbars are shown and the
		/// session is signed out after five seconds. Deletions of other users only produce a
		/// warning naming both the deleted user and the actor.
		/// </summary>
		public async void OnUserDeleted(object? sender, EventArgs eArgs)
		{
			if (eArgs is DataEventArgs deArgs && deArgs.EventData is string delUser)
			{
				if (delUser == session.Username)
				{
					Snackbar.Add(session.Username + " удален из числа пользователей ЦОК (удалил " + deArgs.Username + ")", Severity.Error);
					Snackbar.Add("Сеанс будет завершен", Severity.Error);
					await Task.Delay(5000);
					SignOut("OnUserDeleted");

				}
				else
				{
					Snackbar.Add(delUser + " удален из числа пользователей ЦОК (удалил " + deArgs.Username + ")", Severity.Warning);
				}
			}
		}
		/// <summary>
		/// An authorized session is warned and signed out after five seconds, with a forced reload
		/// to the root. Every session then marks itself as wanting authorization, waits 500 ms,
		/// sets NeedReload and redraws. OnAfterRenderAsync then reloads the browser page.
		/// </summary>
		public async void OnDBSettingsUpdatedNotify(object? sender, EventArgs eArgs)
		{
			if (session.Authorized)
			{
				Snackbar.Add("Изменены параметры подключения к БД.", Severity.Warning);
				Snackbar.Add("Сеанс будет завершен", Severity.Warning);
				await Task.Delay(5000);
				SignOut("OnConnectionConfigChanged");
			}
			session.WantAuthorized = true;
			await Task.Delay(500);
			NeedReload = true;

			Refresh();
		}
		public async void OnUserPermissionsChanged(object? sender, EventArgs eArgs)
		{

			// Все пользователь узнают, что права какого-то пользователя изменились      
			if (session.Authorized)      // Если никого нет дома, никто ничего не узнает
			{
				if (eArgs is DataEventArgs deArgs && deArgs.EventData is string changedUser)
				{
					if (changedUser == session.Username)       // Если пришло обновление по текущему пользователю...напрягаемся по полной программе
					{
						// The code reads session.user again after GetConsoleUser, relying on that
						// call to have refreshed the session's user before the comparison.
						int roleIndex = session.user.RoleIndex;      // Сохраним то, что было
						                                             // Получим обновленное состояние пользователя
						var userResult = session.GetConsoleUser(session.Username);
						// Item1 reports that the user was found and Item2 holds its data. A user
						// who is not found or has no console access takes the else branch and is
						// signed out after five seconds.
						if (userResult.Item1 && userResult.Item2!.ConsoleUser )        // Если нашли и у него доступ к консоли вообще есть
						{
							int newRoleIndex = session.user.RoleIndex;
							// Example: a role index that drops from 2 to 1 signs the session out
							// after five seconds. A rise from 2 to 3 only suggests signing in
							// again. An unchanged index produces no message.
							if (session.user.RoleIndex < roleIndex)
							{
								// Иииии у него сняли привелегии, типа пора на выход
								Snackbar.Add($"Права пользователя {session.Username} понижены ({deArgs.Username})", Severity.Error);
								Snackbar.Add("Сеанс будет завершен", Severity.Error);
								await Task.Delay(5000);
								SignOut("OnUserPermissionsChanged");
							}
							else
							if (session.user.RoleIndex > roleIndex)
							{
								Snackbar.Add($"Права пользователя {session.Username} повышены ({deArgs.Username})", Severity.Info);
								Snackbar.Add("Рекомендуется повторно авторизоваться в приложении", Severity.Info);
							}
						}
						else
						{
							Snackbar.Add($"Права пользователя {session.Username} изменены ({deArgs.Username})", Severity.Error);
							Snackbar.Add("Сеанс будет завершен", Severity.Error);
							await Task.Delay(5000);
							SignOut("OnUserPermissionsChanged");
						}
					}
				}
			}

		}

		/// <summary>
		/// Stores the drawer state in the session so it survives later renders of this layout, then
		/// redraws.
		/// </summary>
		private void DrawerToggle(bool open)
		{
			session.IsNavMenuDrawerOpened = open;
			Refresh();
		}

		private void ChipClicked(MouseEventArgs eArgs, string eventType)
		{
			Random random = new Random();
			int canalwidth = random.Next(1, 260);
		}
	}

}
