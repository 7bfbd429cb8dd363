/*
 * Renders a host search box with a result table and routes every action to the parent through
 * parameters. The parent supplies the SearchHost and SetCurrentHost delegates and the
 * EventCallbacks, while this component keeps only display state such as whether the result panel
 * is open and the table's page size. Pressing Enter or clicking the field's main icon runs
 * SearchHostMethod, which empties the previous results, asks SearchHost for matches and opens the
 * table only when more than one host comes back. Checkboxes write the selected flag straight onto
 * the HostFound objects in FoundHosts. Close and clear buttons empty the list and then notify the
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

using Welletec.GARVANEX.Grpc;

using Grpc.Core;

using MudBlazor;

using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Console.Data;

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// The component is built in code with RenderTreeBuilder rather than Razor markup, and calls
	/// Refresh or RefreshAsync inherited from ComponentPlus after each state change.
	/// </summary>
	public class FindHost : ComponentPlus
	{
		/// <summary>
		/// Icon markup handed to the search field as its MainIcon; the two constants below feed the
		/// close button and the per-row go-to button in the same way.
		/// </summary>
		private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";
		private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
		private const string GoToIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 3.01H3c-1.1 0-2 .9-2 2V9h2V4.99h18v14.03H3V15H1v4.01c0 1.1.9 1.98 2 1.98h18c1.1 0 2-.88 2-1.98v-14c0-1.11-.9-2-2-2zM11 16l4-4-4-4v3H1v2h10v3z\"/>";

		[Parameter]
		public string SearchHostName { get; set; } = string.Empty;
		[Parameter]
		public EventCallback<string> SearchHostNameChanged { get; set; }
		/// <summary>
		/// Calling Clear here empties whatever list instance the parent passed in. A search then
		/// replaces the reference with the list returned by SearchHost.
		/// </summary>
		[Parameter]
		public List<HostFound> FoundHosts { get; set; } = [];
		[Parameter]
		public EventCallback CloseSearchMenu { get; set; }
		[Parameter]
		public EventCallback ClearSearchMenu { get; set; }
		[Parameter]
		public EventCallback OnSelectAll { get; set; }
		/// <summary>
		/// Receives the host, whether the call came from a click, and whether to navigate.
		/// </summary>
		[Parameter]
		public Func<HostModel, bool, bool, Task> SetCurrentHost { get; set; }
		/// <summary>
		/// Receives the search text and the onEnter flag and returns the matches. When it is null,
		/// a search leaves FoundHosts empty.
		/// </summary>
		[Parameter]
		public Func<string, bool, Task<List<HostFound>>> SearchHost { get; set; }
		/// <summary>
		/// Controls both the close button and the result panel in BuildRenderTree.
		/// </summary>
		private bool ShowFoundHosts { get; set; } = false;
		/// <summary>
		/// Set when Enter starts a search and reset by OnBlurSearchHost, which then repeats the
		/// search once with onEnter true.
		/// </summary>
		private bool HostNameEnter { get; set; } = false;
		private string _searchHostName { get; set; } = string.Empty;
		// fixed_header	fixed_footer	dense	hover	striped
		private bool dense = true;
		private bool hover = true;
		private bool striped = false;
		private bool bordered = false;
		private bool fixed_footer = true;
		private bool fixed_header = true;
		/// <summary>
		/// Pager info template; MudTablePager fills the placeholders with the first and last row
		/// shown and the total count.
		/// </summary>
		private string infoFormat = "{first_item}-{last_item} из {all_items}";
		private int rowsPerPage { get; set; } = 20;
		/// <summary>
		/// Page size of the result table. It starts at 10, the first of the pager's size options,
		/// and is overwritten whenever the table reports a new page size.
		/// </summary>
		private int rowsPerPageFound { get; set; } = 10;

		protected override async Task OnInitializedAsync()
		{
			_searchHostName = SearchHostName;
		}

		/// <summary>
		/// Only the main Enter key and the numpad Enter start a search. Typed text reaches the
		/// parent separately through TextChanged.
		/// </summary>
		public async Task OnHostNameEnter(KeyboardEventArgs e)
		{
			if (e.Code == "Enter" || e.Code == "NumpadEnter")
			{
				HostNameEnter = true;
				await SearchHostMethod(true);
			}
		}

		private async Task OnSearchHostNameChanged(string e)
		{
			SearchHostName = e;
			Refresh("", false);
			if (SearchHostNameChanged.HasDelegate) { await SearchHostNameChanged.InvokeAsync(e); }
		}

		/// <summary>
		/// Every search first hides the panel and empties the old results, then rerenders, so stale
		/// rows never show while the delegate runs.
		/// </summary>
		private async Task SearchHostMethod(bool onEnter)
		{
			ShowFoundHosts = false;
			FoundHosts.Clear();
			await RefreshAsync("", false);
			// Blank or whitespace-only text skips the search and asks the parent to close the menu
			// instead.
			if (string.IsNullOrWhiteSpace(SearchHostName))
			{
				await CloseSearchMenu.InvokeAsync();
			}
			else
			{
				if (SearchHost != null)
				{
					FoundHosts = await SearchHost.Invoke(SearchHostName, onEnter);
				}
			}
			// A single match does not open the table. For example, three hosts found for "srv"
			// give Count 3, so the panel opens with the title count 3; one or zero hosts keep it
			// hidden.
			ShowFoundHosts = FoundHosts.Count() > 1;
			//Приходится вызывать дважды, иначе не работает таблица
			Refresh("", false);
		}

		/// <summary>
		/// Header checkbox handler: it sets selected on every found host to the checkbox value,
		/// raises OnSelectAll after all flags are set, then rerenders so each row checkbox reads
		/// the new value.
		/// </summary>
		private async Task SelectAllFoundHosts(bool sel)
		{
			// Yields first, so the rest of the method runs as a continuation rather than
			// synchronously inside the event dispatch.
			await Task.Yield();
			foreach (var hf in FoundHosts)
				hf.selected = sel;
			await OnSelectAll.InvokeAsync();
			Refresh("SelectAllFoundHosts", true);
		}

		/// <summary>
		/// Row checkbox handler: it changes only this host's flag and, unlike select-all, raises no
		/// parent callback.
		/// </summary>
		private async Task SelectFoundHost(HostFound fh, bool sel)
		{
			await Task.Yield();
			fh.selected = sel;
			Refresh("SelectFoundHost", true);
		}

		/// <summary>
		/// Clear button of the search field: it empties the text and the results and rerenders
		/// before raising ClearSearchMenu.
		/// </summary>
		private async Task ClearSearchHostMethod()
		{
			SearchHostName = string.Empty;
			FoundHosts.Clear();
			await RefreshAsync("", false);
			await ClearSearchMenu.InvokeAsync();
		}

		/// <summary>
		/// Close button of the result panel: it hides the panel and empties the results before
		/// raising CloseSearchMenu, so the panel closes whatever the parent does.
		/// </summary>
		private async Task CloseSearchMenuMethod()
		{
			ShowFoundHosts = false;
			FoundHosts.Clear();
			await RefreshAsync("", false);
			await CloseSearchMenu.InvokeAsync();
		}

		private async Task SetCurrentHostMethod(HostModel host, bool onClick, bool navigate = false)
		{
			if (SetCurrentHost != null)
				await SetCurrentHost.Invoke(host, onClick, navigate);
		}

		private async Task OnBlurSearchHost(FocusEventArgs fargs)
		{
			if (HostNameEnter)
			{
				if (session.Chummy)
					Snackbar.Add("OnBlurSearchHost");
				HostNameEnter = false;
				if (SearchHost != null)
					await SearchHost.Invoke(SearchHostName, true);
			}
		}

		/// <summary>
		/// Sequence numbers are fixed literals, so Blazor's diff can match elements between
		/// renders. The conditional blocks keep their own numbers whether or not they are emitted.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudPaper>(0);
			builder.AddComponentParameter(1, "Class", "px-2");
			builder.AddComponentParameter(2, "Elevation", 0);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
			{
				paper.OpenComponent<MudStack>(4);
				paper.AddComponentParameter(5, "Row", true);
				paper.AddComponentParameter(6, "Class", "justify-content-between");
				paper.AddAttribute(7, "ChildContent", (RenderFragment)(stack =>
				{
					stack.OpenComponent<MudTooltip>(8);
					stack.AddComponentParameter(9, "Text", "Укажите часть наименования или AgentId для поиска ПК");
					stack.AddAttribute(10, "ChildContent", (RenderFragment)(tip =>
					{
						// Immediate makes the field report text as it is typed. MaxLength caps the
						// search text at 100 characters.
						tip.OpenComponent<ClearableTextField>(11);
						tip.AddComponentParameter(12, "Text", SearchHostName);
						tip.AddComponentParameter(13, "Margin", Margin.Dense);
						tip.AddComponentParameter(14, "AutoFocus", true);
						tip.AddComponentParameter(15, "Immediate", true);
						tip.AddComponentParameter(16, "MaxLength", 100);
						tip.AddComponentParameter(17, "Label", "Найти ПК");
						tip.AddComponentParameter(18, "MainIcon", SearchIcon);
						tip.AddComponentParameter(19, "MainIconColor", Color.Primary);
						tip.AddComponentParameter(20, "Variant", Variant.Outlined);
						tip.AddComponentParameter(21, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnHostNameEnter));
						// The bool the field passes with its icon click becomes SearchHostMethod's
						// onEnter argument.
						tip.AddComponentParameter(22, "OnMainIconClick", EventCallback.Factory.Create<bool>(this, SearchHostMethod));
						tip.AddComponentParameter(23, "OnClearClick", EventCallback.Factory.Create(this, ClearSearchHostMethod));
						// Typing is forwarded straight to the parent's callback. SearchHostName
						// changes here only when the parent passes the new value back as a
						// parameter.
						tip.AddComponentParameter(24, "TextChanged", EventCallback.Factory.Create<string>(this, SearchHostNameChanged));
						tip.CloseComponent();
					}));
					stack.CloseComponent();

					// The close button appears only while the result panel is open.
					if (ShowFoundHosts)
					{
						stack.OpenComponent<MudItem>(25);
						stack.AddComponentParameter(26, "xs", 2);
						stack.AddComponentParameter(27, "Class", "d-flex align-self-center");
						stack.AddComponentParameter(28, "Style", "justify-content: end;");
						stack.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
						{
							item.OpenComponent<MudTooltip>(30);
							item.AddComponentParameter(31, "Text", "Закрыть");
							item.AddComponentParameter(32, "style", "justify-items: end;");
							item.AddAttribute(33, "ChildContent", (RenderFragment)(closeTip =>
							{
								closeTip.OpenComponent<MudIconButton>(34);
								closeTip.AddComponentParameter(35, "Class", "mt-n2");
								closeTip.AddComponentParameter(36, "Icon", CloseIcon);
								closeTip.AddComponentParameter(37, "Color", Color.Default);
								closeTip.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseSearchMenuMethod));
								closeTip.CloseComponent();
							}));
							item.CloseComponent();
						}));
						stack.CloseComponent();
					}
				}));
				paper.CloseComponent();

				// The result panel sits below the search row and shows the count of found hosts as
				// its title.
				if (ShowFoundHosts)
				{
					paper.OpenComponent<MudPaper>(39);
					paper.AddComponentParameter(40, "Outlined", true);
					paper.AddComponentParameter(41, "Class", "pa-2");
					paper.AddAttribute(42, "ChildContent", (RenderFragment)(found =>
					{
						found.OpenComponent<MudItem>(43);
						found.AddComponentParameter(44, "xs", 10);
						found.AddComponentParameter(45, "Class", "d-flex align-self-center justify-content-start pa-2");
						found.AddAttribute(46, "ChildContent", (RenderFragment)(title =>
						{
							title.OpenComponent<MudText>(47);
							title.AddComponentParameter(48, "Typo", Typo.h6);
							title.AddAttribute(49, "ChildContent", (RenderFragment)(text =>
							{
								text.AddMarkupContent(50, "Найденные ПК(");
								text.AddContent(51, FoundHosts.Count());
								text.AddContent(52, ")");
							}));
							title.CloseComponent();
						}));
						found.CloseComponent();
						found.AddMarkupContent(53, "\n\t\t\t");
						found.OpenComponent<MudItem>(54);
						found.AddAttribute(55, "ChildContent", (RenderFragment)(tableItem =>
						{
							tableItem.OpenComponent<MudTable<HostFound>>(56);
							// The cast matches the table's Items parameter type. The table reads
							// the same list the checkbox handlers modify.
							tableItem.AddComponentParameter(57, "Items", (IEnumerable<HostFound>)FoundHosts);
							tableItem.AddComponentParameter(58, "RowsPerPage", rowsPerPageFound);
							// Storing the chosen size matters because RowsPerPage is passed again
							// on every render. Without it, any rerender would reset the table to
							// the old size.
							tableItem.AddComponentParameter(59, "RowsPerPageChanged", EventCallback.Factory.Create<int>(this, (int e) =>
							{
								rowsPerPageFound = e;
								Refresh("", false);
							}));
							tableItem.AddComponentParameter(60, "Dense", true);
							tableItem.AddComponentParameter(61, "Hover", true);
							tableItem.AddComponentParameter(62, "Bordered", true);
							tableItem.AddComponentParameter(63, "Striped", false);
							tableItem.AddComponentParameter(64, "FixedHeader", true);
							tableItem.AddComponentParameter(65, "Height", "300px");
							tableItem.AddComponentParameter(66, "Style", "width:500px;");
							tableItem.AddComponentParameter(67, "Breakpoint", Breakpoint.None);
							tableItem.AddComponentParameter(68, "Elevation", 1);
							tableItem.AddAttribute(69, "HeaderContent", (RenderFragment)(header =>
							{
								header.OpenComponent<MudTh>(70);
								header.AddComponentParameter(71, "Class", "clm-row-small");
								header.AddAttribute(72, "ChildContent", (RenderFragment)(th =>
								{
									th.OpenComponent<MudCheckBox<bool>>(73);
									th.AddComponentParameter(74, "Dense", true);
									th.AddComponentParameter(75, "Color", Color.Dark);
									// The header checkbox binds only ValueChanged, so checking it
									// drives SelectAllFoundHosts for the whole list, not just the
									// visible page.
									th.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<bool>(this, SelectAllFoundHosts));
									th.CloseComponent();
								}));
								header.CloseComponent();
								header.AddMarkupContent(77, "\n\t\t\t\t\t\t");
								header.OpenComponent<MudTh>(78);
								header.AddComponentParameter(79, "Class", "clm-row-small");
								header.AddAttribute(80, "ChildContent", (RenderFragment)(th =>
								{
									th.AddMarkupContent(81, "Имя компьютера");
								}));
								header.CloseComponent();
								header.AddMarkupContent(82, "\n\t\t\t\t\t\t");
								header.OpenComponent<MudTh>(83);
								header.AddComponentParameter(84, "Class", "clm-row-small");
								header.CloseComponent();
							}));
							tableItem.AddAttribute(85, "RowTemplate", (RenderFragment<HostFound>)(context => row =>
							{
								row.OpenComponent<MudTd>(86);
								row.AddAttribute(87, "ChildContent", (RenderFragment)(td =>
								{
									td.OpenComponent<MudCheckBox<bool>>(88);
									td.AddComponentParameter(89, "Dense", true);
									// Each row checkbox shows the host's selected flag, and a
									// change goes through SelectFoundHost for that row's
									// HostFound.
									td.AddComponentParameter(90, "Value", context.selected);
									td.AddComponentParameter(91, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool e) => SelectFoundHost(context, e)));
									td.CloseComponent();
								}));
								row.CloseComponent();
								row.AddMarkupContent(92, "\n\t\t\t\t\t\t");
								row.OpenComponent<MudTd>(93);
								row.AddAttribute(94, "ChildContent", (RenderFragment)(td =>
								{
									td.AddContent(95, context.host.HostFullName);
								}));
								row.CloseComponent();
								row.AddMarkupContent(96, "\n\t\t\t\t\t\t");
								row.OpenComponent<MudTd>(97);
								row.AddAttribute(98, "ChildContent", (RenderFragment)(td =>
								{
									td.OpenComponent<MudTooltip>(99);
									// Hosts that fail the filter keep their row, but the tooltip
									// explains why the go-to button is disabled.
									td.AddComponentParameter(100, "Text", context.filterSuit ? "Перейти" : "Не соответствует фильтру");
									td.AddAttribute(101, "ChildContent", (RenderFragment)(goTip =>
									{
										goTip.OpenComponent<MudIconButton>(102);
										goTip.AddComponentParameter(103, "Icon", GoToIcon);
										goTip.AddComponentParameter(104, "Size", Size.Small);
										goTip.AddComponentParameter(105, "Disabled", !context.filterSuit);
										// The go-to button calls SetCurrentHost with onClick and
										// navigate both true. If the delegate is null, nothing
										// happens.
										goTip.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetCurrentHostMethod(context.host, true, true)));
										goTip.CloseComponent();
									}));
									td.CloseComponent();
								}));
								row.CloseComponent();
							}));
							tableItem.AddAttribute(107, "PagerContent", (RenderFragment)(pager =>
							{
								pager.OpenComponent<MudItem>(108);
								pager.AddComponentParameter(109, "Class", "d-flex justify-content-between");
								pager.AddAttribute(110, "ChildContent", (RenderFragment)(pagerItem =>
								{
									pagerItem.OpenComponent<MudTablePager>(111);
									// The page size options start at 10, which matches the initial
									// rowsPerPageFound value.
									pagerItem.AddComponentParameter(112, "PageSizeOptions", new int[] { 10, 15, 20 });
									pagerItem.AddComponentParameter(113, "RowsPerPageString", "Строк");
									pagerItem.AddComponentParameter(114, "Class", "pager");
									pagerItem.AddComponentParameter(115, "Style", "height:60px; width:100%;");
									pagerItem.AddComponentParameter(116, "InfoFormat", infoFormat);
									pagerItem.CloseComponent();
								}));
								pager.CloseComponent();
							}));
							tableItem.CloseComponent();
						}));
						found.CloseComponent();
					}));
					paper.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}

	}
}
