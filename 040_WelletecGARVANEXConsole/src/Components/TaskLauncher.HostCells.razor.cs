/*
 * Renders the host-name cells and the status column header of the task launcher's host table as
 * RenderTreeBuilder fragments. Each host cell shows the host name, where a double-click calls the
 * agent for that host. It also has a search button whose popover holds a FindHost component wired
 * to this class's search and selection members, plus a pale extra icon when _noAgentsCalled is
 * set. All rows share one search popover: ShowSearchHostMenu says whether it is open and
 * _searchHostMenuHost says which row owns it. The status header offers a validation button and a
 * filter popover whose three checkboxes set filter flags, reload through GetItems and then call
 * Refresh.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using MudBlazor.Charts;
using Proto;
using ChartOptions = MudBlazor.ChartOptions;
namespace Welletec.GARVANEX.Console.Components
{
	public partial class TaskLauncher : ComponentPlus, IDisposable
	{
		/// <summary>
		/// Row that currently owns the search popover; it is null until the first search click. A
		/// row's popover is open only while ShowSearchHostMenu is true and this field == that row's
		/// HostModel, so every other row keeps its popover closed.
		/// </summary>
		private HostModel _searchHostMenuHost;
		/// <summary>
		/// Builds one host cell. Every handler below captures context, the row's HostModel, so each
		/// row's callbacks act on that row's own host.
		/// </summary>
		RenderFragment HostCellTemplate(HostModel context) => __builder13 =>
		{
			__builder13.OpenComponent<MudText>(223);
			__builder13.AddComponentParameter(224, "Typo", 
			Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Typo.subtitle2));
			// Double-clicking the host name awaits CallAgent for this row. Because the callback is
			// created with this as receiver, Blazor re-renders this component after the awaited
			// task completes.
			__builder13.AddComponentParameter(225, "ondblclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>(this, async (MouseEventArgs e) =>
			{
				await CallAgent(context);
			}));
			__builder13.AddAttribute(226, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder14) => {
				// The visible cell text is the host's HostName.
				__builder14.AddContent(227, context.HostName);
			}
			));
			__builder13.CloseComponent();
			__builder13.AddMarkupContent(228, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
			__builder13.OpenComponent<MudBlazor.MudTooltip>(229);
			__builder13.AddComponentParameter(230, "Text", "Найти ПК");
			// Runs after the button's own click handler, as the click bubbles up to the tooltip's
			// element, and ties the search popover to this row's host.
			__builder13.AddComponentParameter(317, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MouseEventArgs>(this, () =>
			{
				// Trace with the popover closed and the owner null, clicking row A: the button
				// flips the flag to true, then this block sets owner A and keeps the flag true.
				// Clicking A again: the button flips the flag to false, and with the owner
				// unchanged this block does nothing, so the popover closes. Open on A, clicking B:
				// the button flips the flag to false, then the owner differs, so B becomes owner
				// and the flag is set back to true, which moves the popover to B.
				if (_searchHostMenuHost != context)
				{
					_searchHostMenuHost = context;
					ShowSearchHostMenu = true;
					Refresh("", false);
				}
			}));
			// The clickable search icon comes from SearchHostButtonContent. It sits inside the
			// tooltip, so its own click handler runs first.
			__builder13.AddAttribute(231, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(SearchHostButtonContent));
			__builder13.CloseComponent();
			__builder13.AddMarkupContent(237, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
			__builder13.OpenComponent<MudBlazor.MudPopover>(238);
			// Both conditions are needed. The flag alone would open the popover on every row at
			// once, and ownership alone would keep it open after a toggle-off.
			__builder13.AddComponentParameter(239, "Open", 
			Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck((
				 ShowSearchHostMenu && _searchHostMenuHost == context
			)));
			// The popover body is the FindHost search panel built by FindHostContent.
			__builder13.AddAttribute(240, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment(FindHostContent));
			__builder13.CloseComponent();
			// When _noAgentsCalled is true, an extra small icon button in gainsboro is appended
			// after the popover. It is given no OnClick, so it only marks the row visually.
			if (_noAgentsCalled)
			{
				__builder13.OpenComponent<MudBlazor.MudIconButton>(249);
				__builder13.AddComponentParameter(250, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zM4 12c0-4.42 3.58-8 8-8 1.85 0 3.55.63 4.9 1.69L5.69 16.9C4.63 15.55 4 13.85 4 12zm8 8c-1.85 0-3.55-.63-4.9-1.69L18.31 7.1C19.37 8.45 20 10.15 20 12c0 4.42-3.58 8-8 8z\"/>");
				__builder13.AddComponentParameter(251, "DropShadow", 
				Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck((
									false
				)));
				__builder13.AddComponentParameter(252, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(Size.Small));
				__builder13.AddComponentParameter(253, "Style", "color:gainsboro;");
				__builder13.CloseComponent();
			}
		};

		/// <summary>
		/// Search icon button placed inside the tooltip of each host cell. Its handler only flips
		/// ShowSearchHostMenu. Choosing the row the popover belongs to is left to the tooltip's
		/// onclick in HostCellTemplate, and the two handlers together give the open, close and move
		/// behaviour.
		/// </summary>
		private void SearchHostButtonContent(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder14)
		{
			__builder14.OpenComponent<MudBlazor.MudIconButton>(232);
			__builder14.AddComponentParameter(233, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
			__builder14.AddComponentParameter(234, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                                 () =>
		                                        {
		                                            // Flipping alone would close the popover when the
		                                            // same row is clicked twice. For a different row,
		                                            // the tooltip handler then turns the flag back on
		                                            // for that row.
		                                            ShowSearchHostMenu = !ShowSearchHostMenu;
		                                            Refresh("", false);
		                                        }
			)));
			__builder14.AddComponentParameter(235, "DropShadow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                              false
			));
			// Fixed size and light colour so the icon fits beside the host name in a dense row.
			__builder14.AddComponentParameter(236, "Style", "color:#BBDEFB; width:1.5rem;height:1.5rem;");
			__builder14.CloseComponent();
		}

		/// <summary>
		/// Content of the shared search popover. It hands the FindHost component the current search
		/// text, the latest results, and this class's search, clear, close and select members, so
		/// FindHost drives the whole search through them.
		/// </summary>
		private void FindHostContent(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder14)
		{
			__builder14.OpenComponent<FindHost>(241);
			// SearchHostName is paired with SearchHostNameChanged as a value and change callback.
			// FindHost reports edits to the search text back through this class's handler instead
			// of writing the field itself.
			__builder14.AddComponentParameter(242, "SearchHostName", 
			Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck((
									   SearchHostName
			)));
			__builder14.AddComponentParameter(243, "SearchHostNameChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, 
                                                                SearchHostNameChanged
			)));
			// FoundHosts is passed as the list to display. Whatever updates it elsewhere reaches
			// FindHost on the next render of this component.
			__builder14.AddComponentParameter(244, "FoundHosts", 
			Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck((
									  FoundHosts
			)));
			// SearchHost is passed as a plain Func rather than an EventCallback, so FindHost can
			// await it and read back its List<HostFound> result. Unlike the EventCallbacks here,
			// calling it does not by itself make Blazor re-render this component.
			__builder14.AddComponentParameter(245, "SearchHost", 
                                    new System.Func<string, bool, System.Threading.Tasks.Task<List<HostFound>>>(SearchHost)
			);
			// The clear and close callbacks are created with this as receiver, so Blazor
			// re-renders this component after each one runs. That lets a close show up in the
			// popover's Open expression.
			__builder14.AddComponentParameter(246, "ClearSearchMenu", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                              ClearSearchHostMenu
			)));
			__builder14.AddComponentParameter(247, "CloseSearchMenu", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                              CloseSearchHostMenu
			)));
			// SetCurrentHost is also a plain delegate taking a HostModel and two flags. FindHost
			// awaits it when a found host is chosen, with no automatic re-render of this
			// component.
			__builder14.AddComponentParameter(248, "SetCurrentHost", 
                                   new System.Func<HostModel, bool, bool, System.Threading.Tasks.Task>(SetCurrentHost)
			);
			__builder14.CloseComponent();
		}

		/// <summary>
		/// Header of the status column. When the job is locked or its HostList is empty, only a
		/// plain label is rendered and neither the validation nor the filter controls appear.
		/// Otherwise a horizontal stack holds both.
		/// </summary>
		void StatusHeaderContent(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder13)
		{
			if (job.Locked || job.HostList.Count() == 0)
			{
				__builder13.AddMarkupContent(259, "<span>Статус</span>");
			}
			else
			{
				__builder13.OpenComponent<MudBlazor.MudStack>(260);
				__builder13.AddComponentParameter(261, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                           true
				));
				__builder13.AddAttribute(262, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder14) => {
					__builder14.OpenComponent<MudBlazor.MudTooltip>(263);
					// Delay and Duration of zero make the tooltip show and hide without waiting,
					// matching the second tooltip below.
					__builder14.AddComponentParameter(264, "Delay", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(
                           0
					));
					__builder14.AddComponentParameter(265, "Duration", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(
                                         0
					));
					__builder14.AddComponentParameter(266, "Text", "Проверить статус");
					__builder14.AddAttribute(267, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder15) => {
						__builder15.OpenComponent<MudBlazor.MudFab>(268);
						__builder15.AddComponentParameter(269, "Label", "Статус");
						__builder15.AddComponentParameter(270, "DropShadow", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                         false
						));
						// The button is disabled while job.ValidateProcess is true, which keeps a
						// second validation from being started from here. The ?? true also leaves
						// it disabled when job is null.
						__builder15.AddComponentParameter(271, "Disabled", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                                                job?.ValidateProcess ?? true
						));
						__builder15.AddComponentParameter(272, "Class", "pt-0 my-1 mx-0");
						__builder15.AddComponentParameter(273, "Style", "background-color:#EEEEEE;text-transform:none;height:1.25rem;width:55px;font-size:small;");
						__builder15.AddComponentParameter(274, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                                                 (MouseEventArgs e) =>
                {
                    // Runs validation of the job against selData and then calls Refresh. The
                    // null-conditional call skips validation when job is null, but Refresh still
                    // runs.
                    job?.Validate(selData);
                    Refresh("", false);
                }
						)));
						__builder15.CloseComponent();
					}
					));
					__builder14.CloseComponent();
					__builder14.AddMarkupContent(275, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
					__builder14.OpenComponent<MudBlazor.MudTooltip>(276);
					__builder14.AddComponentParameter(277, "Delay", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(
                           0
					));
					__builder14.AddComponentParameter(278, "Duration", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(
                                         0
					));
					__builder14.AddComponentParameter(279, "Text", "Фильтр по статусу");
					__builder14.AddAttribute(280, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder15) => {
						__builder15.OpenComponent<MudBlazor.MudIconButton>(281);
						__builder15.AddComponentParameter(282, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                      "<g><path d=\"M0,0h24 M24,24H0\" fill=\"none\"/><path d=\"M4.25,5.61C6.27,8.2,10,13,10,13v6c0,0.55,0.45,1,1,1h2c0.55,0,1-0.45,1-1v-6c0,0,3.72-4.8,5.74-7.39 C20.25,4.95,19.78,4,18.95,4H5.04C4.21,4,3.74,4.95,4.25,5.61z\"/><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g>"
						));
						__builder15.AddComponentParameter(283, "Size", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(
                      Size.Small
						));
						// The icon colour shows whether a status filter is active: Info while
						// HostStatusFilterOn is true, Dark otherwise.
						__builder15.AddComponentParameter(284, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(
                      HostStatusFilterOn ? Color.Info : Color.Dark
						));
						// Opening the filter is left to OpenStatusFilter, which is expected to set
						// StatusFilterIsOpened so the popover below is built.
						__builder15.AddComponentParameter(285, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                      OpenStatusFilter
						)));
						__builder15.CloseComponent();
						// The popover is only added to the tree while StatusFilterIsOpened is
						// true, and its Open parameter is bound to the same flag. Closing it
						// therefore removes it from the tree, so it keeps no state between
						// openings.
						if (StatusFilterIsOpened)
						{
							__builder15.OpenComponent<MudBlazor.MudPopover>(286);
							__builder15.AddComponentParameter(287, "Delay", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(
                                    0
							));
							__builder15.AddComponentParameter(288, "Duration", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(
                                                  0
							));
							__builder15.AddComponentParameter(289, "Open", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                               StatusFilterIsOpened
							));
							// The popover is anchored at the bottom centre of the filter button
							// and grows from its top-left corner, so it drops down just below the
							// icon.
							__builder15.AddComponentParameter(290, "AnchorOrigin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Origin>(
                                              Origin.BottomCenter
							));
							__builder15.AddComponentParameter(291, "TransformOrigin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Origin>(
                                                   Origin.TopLeft
							));
							__builder15.AddAttribute(292, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder16) => {
								__builder16.OpenComponent<MudBlazor.MudPaper>(293);
								__builder16.AddComponentParameter(294, "Outlined", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                      true
								));
								__builder16.AddComponentParameter(295, "Class", "px-2 py-2");
								__builder16.AddAttribute(296, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder17) => {
									__builder17.OpenComponent<MudBlazor.MudStack>(297);
									__builder17.AddComponentParameter(298, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                               false
									));
									__builder17.AddAttribute(299, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((RenderTreeBuilder __builder18) => {
										// First of three checkboxes, each bound through Value and
										// ValueChanged to one status filter flag. The handlers
										// write the flag themselves, so a checkbox only shows its
										// new state after the handler has assigned it and the view
										// is rendered again.
										__builder18.OpenComponent<MudBlazor.MudCheckBox<System.Boolean>>(300);
										__builder18.AddComponentParameter(301, "Dense", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                        true
										));
										__builder18.AddComponentParameter(302, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                       StatusFilterGray
										));
										__builder18.AddComponentParameter(303, "Label", "Недоступные");
										__builder18.AddComponentParameter(304, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, 
                                   async (bool e) =>
                                            {
                                                // The flag is assigned before GetItems is awaited,
                                                // so any read of it inside GetItems sees the new
                                                // choice. Refresh is called only after the reload
                                                // has finished.
                                                StatusFilterGray = e;
                                                await GetItems();
		                                        Refresh("", false);
                                            }
										)));
										__builder18.CloseComponent();
										__builder18.AddMarkupContent(305, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
										__builder18.OpenComponent<MudBlazor.MudCheckBox<System.Boolean>>(306);
										__builder18.AddComponentParameter(307, "Dense", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                        true
										));
										__builder18.AddComponentParameter(308, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                       StatusFilterInapplicable
										));
										__builder18.AddComponentParameter(309, "Label", "Неприменимые");
										__builder18.AddComponentParameter(310, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, 
                                   async (bool e) =>
                                            {
                                                // Same order as the first checkbox: store the
                                                // inapplicable-status flag, await the reload, then
                                                // call Refresh.
                                                StatusFilterInapplicable = e;
                                                await GetItems();
		                                        Refresh("", false);
                                            }
										)));
										__builder18.CloseComponent();
										__builder18.AddMarkupContent(311, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
										__builder18.OpenComponent<MudBlazor.MudCheckBox<System.Boolean>>(312);
										__builder18.AddComponentParameter(313, "Dense", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                        true
										));
										__builder18.AddComponentParameter(314, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
                                                       StatusFilterWarning
										));
										__builder18.AddComponentParameter(315, "Label", "С предупреждением");
										__builder18.AddComponentParameter(316, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, 
                                   async (bool e) =>
                                            {
                                                // Same order again for the warning flag. Each
                                                // checkbox triggers its own full GetItems call, so
                                                // changing all three means three reloads.
                                                StatusFilterWarning = e;
                                                await GetItems();
		                                        Refresh("", false);
                                            }
										)));
										__builder18.CloseComponent();
									}
									));
									__builder17.CloseComponent();
								}
								));
								__builder16.CloseComponent();
							}
							));
							__builder15.CloseComponent();
						}
					}
					));
					__builder14.CloseComponent();
				}
				));
				__builder13.CloseComponent();
			}
		}
	}
}
