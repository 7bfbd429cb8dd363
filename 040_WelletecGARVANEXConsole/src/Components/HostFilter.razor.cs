/*
 * Renders the computer search page: a header with a button that reloads condition sources, a chip
 * bar that switches between the OS-parameter and installed-program search contexts, action
 * buttons, and one search editor chosen by the current context. All state lives in
 * session.area.searchModel. The component reads the model while rendering, changes it from button
 * handlers, and redraws when the model's events fire. OnInitialized resets the context to OS and
 * subscribes to the model and workspace events, and Dispose removes exactly those subscriptions.
 * Refresh and RefreshAsync redraw this page and pass the refresh on to the child editor captured
 * for the active context.
 */
namespace Welletec.GARVANEX.Console.Components;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.Console.Data.Model;
using Welletec.GARVANEX.Common;

[Route("/console/computers/hostfilter")]
public class HostFilter : ComponentPlus, IDisposable
{
	
	/// <summary>
	/// Used only by OpenHelp to call a JavaScript function defined on the page.
	/// </summary>
	[Inject] IJSRuntime js { get; set; } = null;
	/// <summary>
	/// Shows the save-filter and saved-filters dialogs.
	/// </summary>
	[Inject] IDialogService dialogService { get; set; } = null;
	
	/// <summary>
	/// Set by reference capture when the matching child editor is rendered. Only the editor for the
	/// current SearchContext is rendered at a time, and these fields let Refresh and RefreshAsync
	/// pass a redraw on to it.
	/// </summary>
	private SearchOS refSearchOS;
	private SearchProducts refSearchProducts;
	private SearchFilters refSearchFilters;

	/// <summary>
	/// Set by SearchFinish to the result count as text, and emptied at the start of Search.
	/// </summary>
	private string ResultInfo { get; set; } = string.Empty;
	/// <summary>
	/// Mirrors the bool delivered through OnNoFindNotify.
	/// </summary>
	private bool NoFind { get; set; } = false;
	/// <summary>
	/// Collects the ResultsText lines of each condition category used by the last finished search;
	/// Search clears it before a new run.
	/// </summary>
	private List<string> OSconditionsInfo = new List<string>();

	private string productContains { get; set; } = "";

	private bool SelectedGropsOnly = false;

	private bool dense = false;
	private bool hover = true;
	private bool striped = false;
	private bool bordered = false;
	private bool fixed_header = true;

	string infoFormat = "{first_item}-{last_item} из {all_items}";
	private int rowsPerPage { get; set; } = 20;

	/// <summary>
	/// Toggled by mouse enter and leave on the div that wraps the help button.
	/// </summary>
	private bool helpButtonVisible { get; set; }

	/// <summary>
	/// The Blazor diff uses sequence numbers to match frames between renders, so each must stay a
	/// constant, unique within its builder. Branches such as the spinner-or-button choice use
	/// different numbers so the diff sees a different frame, not a changed one. Gaps in the
	/// numbering are harmless.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Row", true);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
		{
			page.OpenComponent<MudItem>(3);
			page.AddComponentParameter(4, "Style", "min-width:772px; width:100%");
			page.AddAttribute(5, "ChildContent", (RenderFragment)(column =>
			{
				column.OpenComponent<MudStack>(6);
				column.AddAttribute(7, "ChildContent", (RenderFragment)(body =>
				{
					body.OpenComponent<MudStack>(8);
					body.AddComponentParameter(9, "Row", true);
					body.AddAttribute(10, "ChildContent", (RenderFragment)(header =>
					{
						header.OpenComponent<MudItem>(11);
						header.AddComponentParameter(12, "xs", 12);
						header.AddAttribute(13, "ChildContent", (RenderFragment)(titleItem =>
						{
							titleItem.OpenComponent<MudText>(14);
							titleItem.AddComponentParameter(15, "Typo", Typo.h6);
							titleItem.AddComponentParameter(16, "Class", "pt-2 ml-4");
							titleItem.AddAttribute(17, "ChildContent", (RenderFragment)(title =>
							{
								title.AddMarkupContent(18, "ПОИСК КОМПЬЮТЕРОВ");
							}));
							titleItem.CloseComponent();
						}));
						header.CloseComponent();

						header.OpenComponent<MudItem>(20);
						header.AddComponentParameter(21, "Class", "align-right pt-3 mr-5");
						header.AddComponentParameter(22, "Style", "width:fit-content;text-align: right;");
						header.AddAttribute(23, "ChildContent", (RenderFragment)(toolsItem =>
						{
							toolsItem.OpenComponent<MudStack>(24);
							toolsItem.AddComponentParameter(25, "Row", true);
							toolsItem.AddAttribute(26, "ChildContent", (RenderFragment)(tools =>
							{
								// The small spinner appears beside the update button only while
								// the workspace reports UpdateInstalledProcessing, and only once a
								// redraw picks that flag up.
								if (workSpace.UpdateInstalledProcessing)
								{
									tools.OpenComponent<MudProgressCircular>(27);
									tools.AddComponentParameter(28, "Class", "align-self-center");
									tools.AddComponentParameter(29, "Size", Size.Small);
									tools.AddComponentParameter(30, "id", "mountProcessedProgress");
									tools.AddComponentParameter(31, "Color", Color.Primary);
									tools.AddComponentParameter(32, "Style", "width: 0.938rem; height: 0.938rem;");
									tools.AddComponentParameter(33, "Indeterminate", true);
									tools.CloseComponent();
								}
								tools.OpenComponent<MudTooltip>(34);
								tools.AddComponentParameter(35, "Text", "Обновить источники условий фильтра");
								tools.AddAttribute(36, "ChildContent", (RenderFragment)(updateTip =>
								{
									updateTip.OpenComponent<MudIconButton>(37);
									updateTip.AddComponentParameter(38, "Variant", Variant.Text);
									updateTip.AddComponentParameter(39, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4V1L8 5l4 4V6c3.31 0 6 2.69 6 6 0 1.01-.25 1.97-.7 2.8l1.46 1.46C19.54 15.03 20 13.57 20 12c0-4.42-3.58-8-8-8zm0 14c-3.31 0-6-2.69-6-6 0-1.01.25-1.970.7-2.8L5.24 7.74C4.46 8.97 4 10.43 4 12c0 4.42 3.58 8 8 8v3l4-4-4-4v3z\"/>".Replace("1.970.7", "1.97.7"));
									updateTip.AddComponentParameter(40, "DropShadow", false);
									updateTip.AddComponentParameter(41, "Size", Size.Small);
									// Reloads condition sources and the saved filter list from the
									// database; see UpdateFilter.
									updateTip.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateFilter));
									updateTip.CloseComponent();
								}));
								tools.CloseComponent();
							}));
							toolsItem.CloseComponent();
						}));
						header.CloseComponent();
					}));
					body.CloseComponent();

					// Everything below reads searchModel without further null checks. When the
					// model is absent the chip bar, the buttons and the content area are all
					// skipped, and only the header is drawn.
					if (session?.area?.searchModel is not null)
					{
						body.OpenComponent<MudStack>(43);
						body.AddComponentParameter(44, "Row", true);
						body.AddComponentParameter(45, "Spacing", 1);
						body.AddAttribute(46, "ChildContent", (RenderFragment)(bar =>
						{
							bar.OpenComponent<MudItem>(47);
							bar.AddComponentParameter(48, "xs", 8);
							bar.AddComponentParameter(49, "Class", "px-5 pt-2");
							bar.AddAttribute(50, "ChildContent", (RenderFragment)(chipsItem =>
							{
								// Single selection keyed by SEARCH_CONTEXT. SelectedValue is
								// pushed from the model on each render, and the chips change the
								// model through OnSearchContext, not through a selection callback.
								chipsItem.OpenComponent<MudChipSet<SEARCH_CONTEXT>>(51);
								chipsItem.AddComponentParameter(52, "CheckMark", true);
								chipsItem.AddComponentParameter(53, "SelectionMode", SelectionMode.SingleSelection);
								chipsItem.AddComponentParameter(54, "SelectedValue", session.area.searchModel.SearchContext);
								chipsItem.AddAttribute(55, "ChildContent", (RenderFragment)(chips =>
								{
									chips.OpenComponent<MudBadge>(56);
									// The badge shows how many OS conditions are set, boxed to
									// object for the Content parameter.
									chips.AddComponentParameter(57, "Content", (object)session.area.searchModel.SearchOS.SearchConditionsCount());
									chips.AddComponentParameter(58, "Color", Color.Info);
									chips.AddComponentParameter(59, "Overlap", true);
									chips.AddAttribute(60, "ChildContent", (RenderFragment)(osBadge =>
									{
										osBadge.OpenComponent<MudTooltip>(61);
										osBadge.AddComponentParameter(62, "Arrow", true);
										osBadge.AddComponentParameter(63, "Placement", Placement.End);
										osBadge.AddComponentParameter(64, "Style", "max-width: 400px; font-size:medium;");
										osBadge.AddAttribute(65, "ChildContent", (RenderFragment)(osTip =>
										{
											osTip.OpenComponent<MudChip<SEARCH_CONTEXT>>(66);
											osTip.AddComponentParameter(67, "Text", "По параметрам системы");
											osTip.AddComponentParameter(68, "Variant", (Variant?)Variant.Outlined);
											osTip.AddComponentParameter(69, "Color", (Color?)Color.Info);
											osTip.AddComponentParameter(70, "Value", SEARCH_CONTEXT.os);
											// Switching context makes the next render show a
											// different editor in the content area.
											osTip.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSearchContext(SEARCH_CONTEXT.os)));
											osTip.AddAttribute(72, "ChildContent", (RenderFragment)(osChip =>
											{
												osChip.AddMarkupContent(73, "Система");
											}));
											osTip.CloseComponent();
										}));
										osBadge.AddAttribute(74, "TooltipContent", (RenderFragment)(osInfo =>
										{
											// The tooltip shows the short text of the set OS
											// conditions, or a placeholder when that text is
											// empty.
											if (session.area.searchModel.SearchOS.ShortInfo.Empty())
											{
												osInfo.OpenComponent<MudText>(75);
												osInfo.AddAttribute(76, "ChildContent", (RenderFragment)(text =>
												{
													text.AddMarkupContent(77, " Критерии не заданы  ");
												}));
												osInfo.CloseComponent();
											}
											else
											{
												// The pre element keeps the line breaks and spacing
												// of the short info text.
												osInfo.OpenElement(78, "pre");
												osInfo.AddAttribute(79, "style", "background-color:#616161;font-family:'Franklin Gothic Medium', 'Arial Narrow', Arial, sans-serif;");
												osInfo.AddContent(80, session.area.searchModel.SearchOS.ShortInfo);
												osInfo.CloseElement();
											}
										}));
										osBadge.CloseComponent();
									}));
									chips.CloseComponent();

									chips.OpenComponent<MudBadge>(82);
									// Same badge as the OS chip, counting product conditions
									// instead.
									chips.AddComponentParameter(83, "Content", (object)session.area.searchModel.SearchProduct.SearchConditionsCount());
									chips.AddComponentParameter(84, "Color", Color.Info);
									chips.AddComponentParameter(85, "Overlap", true);
									chips.AddComponentParameter(86, "Class", "mx-4 my-0");
									chips.AddAttribute(87, "ChildContent", (RenderFragment)(productBadge =>
									{
										productBadge.OpenComponent<MudTooltip>(88);
										productBadge.AddComponentParameter(89, "Arrow", true);
										productBadge.AddComponentParameter(90, "Placement", Placement.End);
										productBadge.AddComponentParameter(91, "Style", "max-width: 400px; font-size:medium;");
										productBadge.AddAttribute(92, "ChildContent", (RenderFragment)(productTip =>
										{
											productTip.OpenComponent<MudChip<SEARCH_CONTEXT>>(93);
											productTip.AddComponentParameter(94, "Text", "По установленным программам");
											productTip.AddComponentParameter(95, "Variant", (Variant?)Variant.Outlined);
											productTip.AddComponentParameter(96, "Color", (Color?)Color.Info);
											productTip.AddComponentParameter(97, "Value", SEARCH_CONTEXT.instalPro);
											productTip.AddComponentParameter(98, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSearchContext(SEARCH_CONTEXT.instalPro)));
											productTip.AddAttribute(99, "ChildContent", (RenderFragment)(productChip =>
											{
												productChip.AddMarkupContent(100, "Программы");
											}));
											productTip.CloseComponent();
										}));
										productBadge.AddAttribute(101, "TooltipContent", (RenderFragment)(productInfo =>
										{
											// Unlike the OS tooltip, this one checks for null or
											// empty and shows the short info as plain text,
											// without pre formatting.
											if (string.IsNullOrEmpty(session.area.searchModel.SearchProduct.ShortInfo))
											{
												productInfo.OpenComponent<MudText>(102);
												productInfo.AddAttribute(103, "ChildContent", (RenderFragment)(text =>
												{
													text.AddMarkupContent(104, "  Критерии не заданы ");
												}));
												productInfo.CloseComponent();
											}
											else
											{
												productInfo.OpenComponent<MudText>(105);
												productInfo.AddAttribute(106, "ChildContent", (RenderFragment)(text =>
												{
													text.AddContent(107, session.area.searchModel.SearchProduct.ShortInfo);
												}));
												productInfo.CloseComponent();
											}
										}));
										productBadge.CloseComponent();
									}));
									chips.CloseComponent();
								}));
								chipsItem.CloseComponent();
							}));
							bar.CloseComponent();

							bar.OpenComponent<MudItem>(109);
							bar.AddComponentParameter(110, "xs", 4);
							bar.AddComponentParameter(111, "Class", "px-5 d-flex justify-content-end");
							bar.AddAttribute(112, "ChildContent", (RenderFragment)(buttonsItem =>
							{
								buttonsItem.OpenComponent<MudStack>(113);
								buttonsItem.AddComponentParameter(114, "Row", true);
								buttonsItem.AddComponentParameter(115, "Class", "align-self-center justify-content-end");
								buttonsItem.AddComponentParameter(116, "Style", "gap:0.5rem!important;");
								buttonsItem.AddAttribute(117, "ChildContent", (RenderFragment)(buttons =>
								{
									// The wrapper div takes the hover events because the button is
									// only hidden through visibility, which keeps its space in the
									// layout. Hovering that space shows the button, and leaving
									// hides it again.
									buttons.OpenElement(118, "div");
									buttons.AddAttribute(119, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
									{
										helpButtonVisible = true;
										// The handler only changes a field, so a redraw is needed
										// to apply the new visibility style.
										Refresh();
									}));
									buttons.AddAttribute(120, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
									{
										helpButtonVisible = false;
										Refresh();
									}));
									buttons.OpenComponent<MudFab>(121);
									buttons.AddComponentParameter(122, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 17h-2v-2h2v2zm2.07-7.75l-.9.92C13.45 12.9 13 13.5 13 15h-2v-.5c0-1.1.45-2.1 1.17-2.83l1.24-1.26c.37-.36.59-.86.59-1.41 0-1.1-.9-2-2-2s-2 .9-2 2H8c0-2.21 1.79-4 4-4s4 1.79 4 4c0 .88-.36 1.68-.93 2.25z\"/>");
									buttons.AddComponentParameter(123, "DropShadow", false);
									buttons.AddComponentParameter(124, "Size", Size.Small);
									// Hidden rather than removed, so the row of buttons does not
									// shift when the help button appears.
									buttons.AddComponentParameter(125, "Style", "visibility:" + (helpButtonVisible ? "visible" : "hidden"));
									buttons.AddComponentParameter(126, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenHelp));
									buttons.CloseComponent();
									buttons.CloseElement();

									buttons.OpenComponent<MudTooltip>(128);
									buttons.AddComponentParameter(129, "Text", "Поиск по заданным условиям");
									buttons.AddAttribute(130, "ChildContent", (RenderFragment)(searchTip =>
									{
										// While a search runs, the Find button is replaced by a
										// spinner, so it cannot be pressed again until
										// SearchProcessed is false on a later render.
										if (session.area.searchModel.SearchProcessed)
										{
											searchTip.OpenComponent<MudItem>(131);
											searchTip.AddComponentParameter(132, "Style", "height:1.875rem;width:1.875rem;");
											searchTip.AddComponentParameter(133, "Class", "mr-4");
											searchTip.AddAttribute(134, "ChildContent", (RenderFragment)(progress =>
											{
												progress.OpenComponent<MudProgressCircular>(135);
												progress.AddComponentParameter(136, "Color", Color.Primary);
												progress.AddComponentParameter(137, "Indeterminate", true);
												progress.CloseComponent();
											}));
											searchTip.CloseComponent();
										}
										else
										{
											searchTip.OpenComponent<MudFab>(138);
											searchTip.AddComponentParameter(139, "DropShadow", false);
											searchTip.AddComponentParameter(140, "Label", "Найти");
											searchTip.AddComponentParameter(141, "Color", Color.Info);
											searchTip.AddComponentParameter(142, "Size", Size.Medium);
											searchTip.AddComponentParameter(143, "Style", "text-transform:none;");
											searchTip.AddComponentParameter(144, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, Search));
											searchTip.CloseComponent();
										}
									}));
									buttons.CloseComponent();

									buttons.OpenComponent<MudTooltip>(146);
									buttons.AddComponentParameter(147, "Text", "Список сохраненных фильтров");
									buttons.AddAttribute(148, "ChildContent", (RenderFragment)(listTip =>
									{
										listTip.OpenComponent<MudFab>(149);
										listTip.AddComponentParameter(150, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 18h4v-2h-4v2zM3 6v2h18V6H3zm3 7h12v-2H6v2z\"/>");
										listTip.AddComponentParameter(151, "DropShadow", false);
										listTip.AddComponentParameter(152, "Size", Size.Small);
										listTip.AddComponentParameter(153, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSavedFilters));
										listTip.CloseComponent();
									}));
									buttons.CloseComponent();

									buttons.OpenComponent<MudTooltip>(155);
									buttons.AddComponentParameter(156, "Text", "Сохранить фильтр");
									buttons.AddAttribute(157, "ChildContent", (RenderFragment)(saveTip =>
									{
										saveTip.OpenComponent<MudFab>(158);
										saveTip.AddComponentParameter(159, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M5 5v14h14V7.83L16.17 5H5zm7 13c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-8H6V6h9v4z\" opacity=\".3\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm2 16H5V5h11.17L19 7.83V19zm-7-7c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3zM6 6h9v4H6z\"/>");
										saveTip.AddComponentParameter(160, "DropShadow", false);
										saveTip.AddComponentParameter(161, "Size", Size.Small);
										// Disabled for read-only users and when no condition of
										// any category is set; see SaveEnabled.
										saveTip.AddComponentParameter(162, "Disabled", !SaveEnabled());
										saveTip.AddComponentParameter(163, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveFilter));
										saveTip.CloseComponent();
									}));
									buttons.CloseComponent();

									buttons.OpenComponent<MudTooltip>(165);
									buttons.AddComponentParameter(166, "Text", "Очистить поля поиска");
									buttons.AddAttribute(167, "ChildContent", (RenderFragment)(clearTip =>
									{
										clearTip.OpenComponent<MudFab>(168);
										clearTip.AddComponentParameter(169, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M16,11h-1V3c0-1.1-0.9-2-2-2h-2C9.9,1,9,1.9,9,3v8H8c-2.76,0-5,2.24-5,5v7h18v-7C21,13.24,18.76,11,16,11z M19,21h-2v-3 c0-0.55-0.45-1-1-1s-1,0.45-1,1v3h-2v-3c0-0.55-0.45-1-1-1s-1,0.45-1,1v3H9v-3c0-0.55-0.45-1-1-1s-1,0.45-1,1v3H5v-5 c0-1.65,1.35-3,3-3h8c1.65,0,3,1.35,3,3V21z\"/></g>");
										clearTip.AddComponentParameter(170, "DropShadow", false);
										clearTip.AddComponentParameter(171, "Size", Size.Small);
										clearTip.AddComponentParameter(172, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilter));
										clearTip.CloseComponent();
									}));
									buttons.CloseComponent();
								}));
								buttonsItem.CloseComponent();
							}));
							bar.CloseComponent();
						}));
						body.CloseComponent();

						body.OpenComponent<MudPaper>(173);
						body.AddComponentParameter(174, "Style", "height:100%");
						body.AddComponentParameter(175, "Class", "align-content-start gap-1 mt-n2");
						body.AddComponentParameter(176, "Elevation", 0);
						body.AddAttribute(177, "ChildContent", (RenderFragment)(paper =>
						{
							paper.OpenComponent<MudItem>(178);
							paper.AddComponentParameter(179, "xs", 12);
							paper.AddAttribute(180, "ChildContent", (RenderFragment)(search =>
							{
								// Picks one editor: the OS context shows SearchOS, the
								// installed-programs context shows SearchProducts, and any other
								// context value shows SearchFilters.
								if (session != null && session.area != null && session.area.searchModel != null)
								{
									if (session.area.searchModel.SearchContext == SEARCH_CONTEXT.os)
									{
										search.OpenComponent<SearchOS>(181);
										// Capture runs after the child is created, so the field
										// stays null until the first render that includes it. It
										// keeps its last value when another context is shown,
										// because nothing here clears it.
										search.AddComponentReferenceCapture(182, value => refSearchOS = (SearchOS)value);
										search.CloseComponent();
									}
									else if (session.area.searchModel.SearchContext == SEARCH_CONTEXT.instalPro)
									{
										search.OpenComponent<SearchProducts>(183);
										search.AddComponentReferenceCapture(184, value => refSearchProducts = (SearchProducts)value);
										search.CloseComponent();
									}
									else
									{
										search.OpenComponent<SearchFilters>(185);
										search.AddComponentReferenceCapture(186, value => refSearchFilters = (SearchFilters)value);
										search.CloseComponent();
									}
								}
							}));
							paper.CloseComponent();
						}));
						body.CloseComponent();
					}
				}));
				column.CloseComponent();
			}));
			page.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Does nothing without a search model. When Overwhelmed is set under _overlock the call is
	/// dropped, whatever the value of required. After the base redraw it refreshes the captured
	/// child of the current context, if there is one.
	/// </summary>
	public override void Refresh(string source = "", bool required = false)
	{
		if (session?.area?.searchModel is not null)
		{
			// The lock makes the Overwhelmed check consistent with other threads that take
			// _overlock.
			lock (_overlock) if (Overwhelmed) return;

			base.Refresh(source, required);

			if (session.area.searchModel.SearchContext == SEARCH_CONTEXT.os)
			{
				refSearchOS?.Refresh();
			}
			else if (session.area.searchModel.SearchContext == SEARCH_CONTEXT.instalPro)
			{
				refSearchProducts?.Refresh();
			}
			else
			{
				refSearchFilters?.Refresh();
			}
		}
	}

	/// <summary>
	/// Lets only one RefreshAsync run at a time; later callers wait instead of overlapping.
	/// </summary>
	private readonly SemaphoreSlim refreshSemaphore = new(1, 1);

	/// <summary>
	/// Unlike Refresh, this skips the Overwhelmed check when required is true. The wait comes
	/// before the check, so a dropped call still takes its turn.
	/// </summary>
	public override async Task RefreshAsync(string source = "", bool required = false)
	{
		if (session?.area?.searchModel is not null)
		{
			await refreshSemaphore.WaitAsync();
			try
			{
				// Returning here still releases the semaphore through the finally block.
				lock (_overlock) if (Overwhelmed && !required) return;

				await base.RefreshAsync(source, required);

				// Only the OS editor is refreshed through its async method and awaited; the other
				// two editors get the synchronous Refresh.
				if (session.area.searchModel.SearchContext == SEARCH_CONTEXT.os && refSearchOS is not null)
				{
					await refSearchOS.RefreshAsync();
				}
				else if (session.area.searchModel.SearchContext == SEARCH_CONTEXT.instalPro && refSearchProducts is not null)
				{
					refSearchProducts.Refresh();
				}
				else if (refSearchFilters is not null)
				{
					refSearchFilters.Refresh();
				}
			}
			finally
			{
				refreshSemaphore.Release();
			}
		}
	}

	/// <summary>
	/// Runs once per component instance. Every time the page opens it resets the context to OS,
	/// clears SelectedGroupsOnly and marks the manager's HostFilterLoaded flag. The five model
	/// events and the workspace event subscribed here are the same ones Dispose removes. Any
	/// handler added here must also be removed there, or the model and workspace would keep a
	/// reference to this instance and call its handlers after disposal.
	/// </summary>
	protected override void OnInitialized()
	{
		logger = loggerFactory?.CreateLogger<HostFilter>();
        if (session.area is not null)
        {
            if (session.area.manager is not null)
            {
                if (session.area.manager.HostFilterLoaded == false)
                {
                    session.area.manager.HostFilterLoaded = true;
                }
            }
            
            if (session.area.searchModel is not null)
            {
                // Opening the page always starts on the OS editor, whatever context was left
                // selected before.
                session.area.searchModel.SearchContext = SEARCH_CONTEXT.os;
                session.area.searchModel.SelectedGroupsOnly = false;
                session.area.searchModel.ConditionsUpdatedNotify += OnConditionsUpdated;
                session.area.searchModel.SearchStartedNotify += SearchStart;
                session.area.searchModel.SearchFinishNotify += SearchFinish;
                session.area.searchModel.NoFindNotify += OnNoFindNotify;
                // Loading a saved filter and finishing a products read both redraw through
                // RefreshRequired.
                session.area.searchModel.LoadFilterNotify += RefreshRequired;
            }

        }

        workSpace.ReadAllProductsNotify += RefreshRequired;
		// Draws once with the state just set.
		Refresh();
	}

	public override void Dispose()
	{
		// The base is disposed first; the event handlers are removed after that.
		base.Dispose();
        if (session?.area is not null)
        {
            if (session.area.searchModel is not null)
            {
                session.area.searchModel.ConditionsUpdatedNotify -= OnConditionsUpdated;
                session.area.searchModel.SearchStartedNotify -= SearchStart;
                session.area.searchModel.SearchFinishNotify -= SearchFinish;
                session.area.searchModel.NoFindNotify -= OnNoFindNotify;
                session.area.searchModel.LoadFilterNotify -= RefreshRequired;
            }

        }
        workSpace.ReadAllProductsNotify -= RefreshRequired;
	}


	/// <summary>
	/// Clears the previous result text and gathers the conditions. When none of the three
	/// categories has a condition, it resets the filter and stops without opening a connection.
	/// Otherwise it opens a database connection and either reports failure through NoConnect or
	/// runs the model's search on that connection.
	/// </summary>
	public async Task Search()
	{
		OSconditionsInfo.Clear();
		ResultInfo = "";
		// The result text is cleared even when the method leaves here for lack of a model or
		// engine.
		if (session?.area?.searchModel is null || session.pgEngine is null) return;
		
		session.area.searchModel.GetConditions();

		// The Defined flags are read only after GetConditions has run.
		if (!session.area.searchModel.OSConditionsDefined && !session.area.searchModel.ProductConditionsDefined && !session.area.searchModel.FiltersConditionsDefined)
		{
			session.area.searchModel.ResetFilter();
			return;
		}
		using ConnectionResult con = await session.pgEngine.GetConnectionAsync("Search");
		if (!con.IsSuccess) NoConnect();
		else
		{			
			await session.area.searchModel.Search(true, con);
		}
	}

	public void NeedRefresh(object sender, EventArgs eArgs)
	{
		Refresh();
	}

	/// <summary>
	/// Handler for the model's search-start event; the redraw lets the search button area
	/// re-evaluate SearchProcessed.
	/// </summary>
	public void SearchStart(object sender, EventArgs eArgs)
	{
		Refresh();
	}

	private bool SaveFilterAllow()
	{
		return !session.user.ReaderOnly && session.area.searchModel.ConditionsUpdated && ConditionsSet();
	}

	/// <summary>
	/// Setting the context and redrawing is enough to switch editors, because the content area is
	/// chosen from SearchContext at render time.
	/// </summary>
	public void OnSearchContext(SEARCH_CONTEXT context)
	{
		session.area.searchModel.SearchContext = context;
		Refresh();
	}

	/// <summary>
	/// Counts only OS and product conditions. Saved-filter conditions are not included here, unlike
	/// in SaveEnabled.
	/// </summary>
	public bool ConditionsSet()
	{
		return session.area.searchModel.SearchOS.SearchConditionsCount() + session.area.searchModel.SearchProduct.SearchConditionsCount() > 0;
	}

	/// <summary>
	/// Opens the save dialog with no parameters and acts only on an int result. A positive id shows
	/// a success message, and zero or a negative id shows an error. A cancelled dialog or a non-int
	/// result shows nothing.
	/// </summary>
	private async Task SaveFilter()
	{
		int filterID = default;
		
		var parameters = new DialogParameters();
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large };
		var dialog = await dialogService.ShowAsync<SaveFilterDialog>("Сохранить фильтр", parameters, options);
		var result = await dialog.Result;
		if (result !=null && !result.Canceled && result.Data is int)
		{
			filterID = (int)result.Data;
		
			// Example: a returned 0 falls to the error branch, the same as -1.
			if (filterID > 0)
	        {
	            Snackbar.Add($"Фильтр сохранен", Severity.Success);
	        }
	        else
	        {
	            Snackbar.Add($"Фильтр НЕ сохранен", Severity.Error);
	        }
		}
	}

	/// <summary>
	/// Calls the page's openInNewTab function with the help page path and a tab title; the typed
	/// return value is discarded.
	/// </summary>
	public async Task OpenHelp()
	{
		await js.InvokeAsync<double[]>("openInNewTab", "./help/comp_search.html", "Справка ЦОК");
	}

	/// <summary>
	/// Redraws after the dialog closes, whatever its result; the result is not inspected.
	/// </summary>
	public async Task OpenSavedFilters()
	{
		var parameters = new DialogParameters();
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };
		var dialog = await dialogService.ShowAsync<SavedFiltersDialog>("Список сохраненных фильтров", parameters, options);
        var result = await dialog.Result;
        Refresh();
    }

	/// <summary>
	/// Does nothing without a search model. Otherwise it reloads OS condition sources, then product
	/// condition sources, then the saved filter list, awaiting each before the next, and redraws
	/// once at the end.
	/// </summary>
	public async Task UpdateFilter()
	{
		if (session?.area?.searchModel is null) return;
		await session.area.searchModel.SearchOS.UpdateFromDB();
		await session.area.searchModel.SearchProduct.UpdateFromDB(true);
		await FilterModel.ReloadFilterList(true, session.area.searchModel.SavedFilters, session.pgEngine);
        Refresh();
    }

	/// <summary>
	/// Empties the condition sets of all three categories and deselects every saved filter, then
	/// redraws. Without a search model nothing changes.
	/// </summary>
	public void ClearFilter()
	{
		if (session?.area?.searchModel is not null)
		{
			session.area.searchModel.SearchOS.ClearConditions();
			session.area.searchModel.SearchProduct.ClearConditions();
			session.area.searchModel.SearchFilters.ClearConditions();
			// Deselection runs over the whole SavedFilters list, so no filter stays marked as
			// selected after a clear.
			foreach (FilterModel filter in session.area.searchModel.SavedFilters)
			{
				if (filter.IsSelected)
				{
					filter.IsSelected = false;
				}
			}
			Refresh();
		}
	}

	/// <summary>
	/// True only for a user who is not read-only and has at least one condition in any of the three
	/// categories. For example, 0 OS, 0 product and 2 saved-filter conditions enable saving, while
	/// a read-only user is refused whatever the counts.
	/// </summary>
	private bool SaveEnabled()
	{
		if (session?.area?.searchModel is not null)
		{
			if (!session.user.ReaderOnly)
			{
				if (session.area.searchModel.SearchOS.SearchConditionsCount() > 0 ||
					session.area.searchModel.SearchProduct.SearchConditionsCount() > 0 ||
					session.area.searchModel.SearchFilters.SearchConditionsCount() > 0)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Stores the result count as text. It then appends the result lines of each category that had
	/// conditions, in the order OS, programs, saved filters, and redraws.
	/// </summary>
	public void SearchFinish(object sender, EventArgs eArgs)
	{
		if (session?.area?.searchModel is not null)
		{
			// ResultsCount is formatted through interpolation, so a count of 12 is stored as the
			// text 12.
			ResultInfo = $"{session.area.searchModel.ResultsCount()}";
			if (session.area.searchModel.OSConditionsDefined)
			{
				foreach (string s in session.area.searchModel.SearchOS.ResultsText)
				{
					OSconditionsInfo.Add(s);
				}
			}
			if (session.area.searchModel.ProductConditionsDefined)
			{
				foreach (string s in session.area.searchModel.SearchProduct.ResultsText)
				{
					OSconditionsInfo.Add(s);
				}
			}
			if (session.area.searchModel.FiltersConditionsDefined)
			{
				foreach (string s in session.area.searchModel.SearchFilters.ResultsText)
				{
					OSconditionsInfo.Add(s);
				}
			}

			Refresh();
        }
    }
	public void OnConditionsUpdated(object sender, EventArgs eArgs)
	{
		Refresh();
	}

	/// <summary>
	/// The flag arrives boxed in the sender argument. A sender that is not a bool is ignored, and
	/// then no redraw happens.
	/// </summary>
	public void OnNoFindNotify(object sender, EventArgs eArgs)
	{
		if (sender is bool noFind)
		{
			NoFind = noFind;
			Refresh();
		}
	}
}
