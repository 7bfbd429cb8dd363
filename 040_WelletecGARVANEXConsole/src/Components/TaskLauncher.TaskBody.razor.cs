/*
 * Builds part of the task launcher UI in C# with RenderTreeBuilder rather than Razor markup. It
 * covers a pager header with export and import buttons, and a body that shows either the Computers
 * view for the current job or a paper panel. BuildTaskBody falls back to BuildTaskPaper, which
 * stacks BuildTaskItems; those render BuildTaskHeader, BuildCommandForm and BuildHostList in that
 * order. The fragments read shared component state such as Items, job, session, Processing,
 * ProcessInfo, EditHostListEnabled and _extendedPager on every render, so changing that state and
 * re-rendering updates the output.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Welletec.GARVANEX.Console.Data;

namespace Welletec.GARVANEX.Console.Components
{
	public partial class TaskLauncher
	{
		//////////////////////////////////////////////////////////////////////
		#region MARKUP
		// Запуск задачи
		private void BuildPagerHeader(RenderTreeBuilder builder)
		{
			// Sequence numbers are literals that restart at 0 inside each nested RenderFragment
			// lambda, because each lambda writes to its own builder. They only need to be unique
			// and stable within one lambda, since Blazor's diff matches elements by them; computed
			// or reused numbers would confuse that matching.
			builder.OpenComponent<MudItem>(0);
			// Each double click flips _extendedPager and calls Refresh so the new state is
			// rendered, so two double clicks bring back the original value.
			builder.AddComponentParameter(1, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
			{
				_extendedPager = !_extendedPager;
				Refresh();
			}));
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudStack>(0);
				item.AddComponentParameter(1, "Row", true);
				item.AddComponentParameter(2, "Style", "width:100%;");
				item.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
				{
					stack.OpenComponent<MudItem>(0);
					stack.AddComponentParameter(1, "Class", "pl-2 pt-2");
					stack.AddAttribute(2, "ChildContent", (RenderFragment)(buttons =>
					{
						buttons.OpenComponent<MudStack>(0);
						buttons.AddComponentParameter(1, "Row", true);
						buttons.AddComponentParameter(2, "Style", "gap: 7px !important;");
						buttons.AddAttribute(3, "ChildContent", (RenderFragment)(tools =>
						{
							tools.OpenComponent<MudTooltip>(0);
							tools.AddComponentParameter(1, "Text", "Выгрузить список ПК в файл");
							tools.AddAttribute(2, "ChildContent", (RenderFragment)(tip =>
							{
								// The export menu opens on a left click of its activator button,
								// anchored below the button's center.
								tip.OpenComponent<MudMenu>(0);
								tip.AddComponentParameter(1, "AnchorOrigin", Origin.BottomCenter);
								tip.AddComponentParameter(2, "TransformOrigin", Origin.TopLeft);
								tip.AddComponentParameter(3, "Ripple", false);
								tip.AddComponentParameter(4, "ActivationEvent", MouseEvent.LeftClick);
								tip.AddAttribute(5, "ActivatorContent", (RenderFragment)(activator =>
								{
									activator.OpenComponent<MudFab>(0);
									activator.AddComponentParameter(1, "StartIcon", "i-m i-document-download");
									activator.AddComponentParameter(2, "DropShadow", false);
									activator.AddComponentParameter(3, "Size", Size.Small);
									// The export button is disabled when Items is empty, for
									// example 0 hosts. Count() walks the whole sequence on every
									// render.
									activator.AddComponentParameter(4, "Disabled", Items.Count() == 0);
									activator.CloseComponent();
								}));
								tip.AddAttribute(6, "ChildContent", (RenderFragment)(menu =>
								{
									menu.OpenComponent<MudMenuItem>(0);
									menu.AddComponentParameter(1, "Icon", ConsoleCommon.AuxIcons.Txtfile);
									// Each menu item passes its format string, "txt" here and
									// "csv" below, to DownloadHostListTo, so both exports share
									// one download path.
									menu.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadHostListTo("txt")));
									menu.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "В текстовый файл")));
									menu.CloseComponent();
									// Numbering continues at 4 on the same menu builder, so the
									// second item keeps sequence numbers distinct from the first
									// item's 0 to 3.
									menu.OpenComponent<MudMenuItem>(4);
									menu.AddComponentParameter(5, "Icon", ConsoleCommon.AuxIcons.Csvfile);
									menu.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DownloadHostListTo("csv")));
									menu.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "В файл CSV (разделитель - табуляция)")));
									menu.CloseComponent();
								}));
								tip.CloseComponent();
							}));
							tools.CloseComponent();
							// The second tooltip continues with 3 to 5 after the first tooltip's 0
							// to 2 on the same builder, which keeps the two siblings
							// distinguishable to the diff.
							tools.OpenComponent<MudTooltip>(3);
							tools.AddComponentParameter(4, "Text", "Загрузить список ПК из файла");
							tools.AddAttribute(5, "ChildContent", (RenderFragment)(tip =>
							{
								tip.OpenComponent<MudFab>(0);
								tip.AddComponentParameter(1, "StartIcon", "i-m i-document-upload");
								tip.AddComponentParameter(2, "DropShadow", false);
								tip.AddComponentParameter(3, "Size", Size.Small);
								tip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UploadHostList()));
								// Upload stays clickable only while EditHostListEnabled is true.
								tip.AddComponentParameter(5, "Disabled", !EditHostListEnabled);
								tip.CloseComponent();
							}));
							tools.CloseComponent();
						}));
						buttons.CloseComponent();
					}));
					stack.CloseComponent();
					stack.OpenComponent<MudItem>(3);
					stack.AddComponentParameter(4, "xs", 12);
					stack.AddComponentParameter(5, "Class", "d-flex justify-content-center");
					stack.AddAttribute(6, "ChildContent", (RenderFragment)(pagerItem =>
					{
						pagerItem.OpenComponent<MudTablePager>(0);
						// The pager lets the user pick 20 to 60 rows per page in steps of 10.
						pagerItem.AddComponentParameter(1, "PageSizeOptions", new int[] { 20, 30, 40, 50, 60 });
						pagerItem.AddComponentParameter(2, "RowsPerPageString", "Строк");
						pagerItem.AddComponentParameter(3, "Class", "pager");
						// Takes its info text format from the infoFormat field rather than a
						// literal.
						pagerItem.AddComponentParameter(4, "InfoFormat", infoFormat);
						pagerItem.AddComponentParameter(5, "Style", "width:100%;");
						pagerItem.CloseComponent();
					}));
					stack.CloseComponent();
				}));
				item.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// The cast throws InvalidCastException if the object is not a MudTable&lt;HostModel&gt;,
		/// while a null argument simply sets HostTable to null.
		/// </summary>
		private void CaptureHostTable(object table)
		{
			HostTable = (MudTable<HostModel>)table;
		}

		private void CaptureHostListRender(object render)
		{
			// Same cast rule as above: a non-MudRender object throws, and null is stored as is.
			HostListRender = (MudRender)render;
		}

		// Собственно список ПК и панель прогресса
		private void BuildTaskBody(RenderTreeBuilder builder)
		{
			// The null-conditional chain yields null when area or manager is missing, and null is
			// not true, so those cases fall through to the paper panel. The Computers view needs
			// both a job and TaskMode set to true.
			if (job is not null && session.area?.manager?.TaskMode == true)
			{
				builder.OpenComponent<Computers>(0);
				builder.AddComponentParameter(1, "job", job);
				builder.CloseComponent();
			}
			else
			{
				// This branch uses sequence numbers 2 to 4, distinct from the 0 to 1 of the
				// Computers branch, so switching branches replaces one subtree with the other
				// instead of patching it.
				builder.OpenComponent<MudPaper>(2);
				builder.AddComponentParameter(3, "Elevation", 25);
				// Passing the method group as a RenderFragment defers building the panel contents
				// until MudPaper renders its child content.
				builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildTaskPaper);
				builder.CloseComponent();
			}
		}

		private void BuildTaskPaper(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudStack>(0);
			builder.AddComponentParameter(1, "Row", false);
			builder.AddComponentParameter(2, "Style", "gap:0.25rem !important;");
			builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildTaskItems);
			builder.CloseComponent();
		}

		private void BuildTaskItems(RenderTreeBuilder builder)
		{
			// Three full-width items are stacked vertically in a fixed order: header, command
			// form, then the host list.
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "Style", "width:100%;");
			builder.AddComponentParameter(3, "Class", "mud-width-full");
			builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildTaskHeader);
			builder.CloseComponent();
			builder.OpenComponent<MudItem>(5);
			builder.AddComponentParameter(6, "xs", 12);
			builder.AddComponentParameter(7, "Class", "px-7");
			builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildCommandForm);
			builder.CloseComponent();
			// Список машин
			builder.OpenComponent<MudItem>(9);
			builder.AddComponentParameter(10, "xs", 12);
			builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildHostList);
			builder.CloseComponent();
		}

		private void BuildTaskHeader(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudStack>(0);
			builder.AddComponentParameter(1, "Row", true);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(header =>
			{
				header.OpenComponent<MudText>(0);
				header.AddComponentParameter(1, "Class", "pt-8 ml-10");
				header.AddComponentParameter(2, "Typo", Typo.h6);
				header.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "ОПИСАНИЕ ЗАДАНИЯ")));
				header.CloseComponent();
				// While Processing is true, a grey status line with ProcessInfo and a small
				// indeterminate spinner appear beside the title. When it is false, sequence
				// numbers 4 to 12 are simply absent and the diff removes those elements.
				if (Processing)
				{
					header.OpenComponent<MudText>(4);
					header.AddComponentParameter(5, "Typo", Typo.button);
					header.AddComponentParameter(6, "Class", "mb-1");
					header.AddComponentParameter(7, "Style", "color: #9f9f9f !important;font-weight:500;align-self: end;");
					header.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, ProcessInfo)));
					header.CloseComponent();
					header.OpenComponent<MudProgressCircular>(9);
					header.AddComponentParameter(10, "Style", "color: #9f9f9f !important; align-self: end; width:15px; height:15px;");
					header.AddComponentParameter(11, "class", "mb-2");
					header.AddComponentParameter(12, "Indeterminate", true);
					header.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}
		#endregion MARKUP
		//////////////////////////////////////////////////////////////////////
	}
}
