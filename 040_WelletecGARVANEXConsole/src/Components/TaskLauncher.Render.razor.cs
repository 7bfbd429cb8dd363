using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// Pieces of the launcher that no other piece holds: the page's render root, the host column
	/// (header, status filter, actions and the host table) and the save entry the other pieces call.
	/// </summary>
	public partial class TaskLauncher
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The timeline's rules as CompositeSweepView and GroupDialog carry them (custom, custom-bage, custom-timeline-text, dot_text).
			builder.AddMarkupContent(0, "<style>\n\t.dot_text {\n\t\tfont-weight: 700;\n\t\tcolor: #fff;\n\t}\n\n\t.mud-timeline-horizontal .mud-timeline-item {\n\t\tpadding: 0 10px;\n\t\twidth: fit-content;\n\t\tmin-width: 0;\n\t}\n\n\t\t.mud-timeline-horizontal .mud-timeline-item .mud-timeline-item-divider {\n\t\t\tmin-height: 40px;\n\t\t}\n\n\t.mud-timeline-horizontal.mud-timeline-position-top .mud-timeline-item-content, .mud-timeline-horizontal.mud-timeline-position-bottom .mud-timeline-item-content {\n\t\tmax-height: calc(100% - 40px);\n\t}\n\n\t.mud-timeline-horizontal.mud-timeline-position-top::before {\n\t\ttop: 19px;\n\t\tbottom: auto;\n\t}\n\n\t.custom-timeline-text {\n\t\tcolor: #767676;\n\t\ttext-align: center;\n\t}\n\n\t.custom.mud-button-filled.mud-icon-button {\n\t\tpadding: 0px;\n\t}\n\n\t.custom.mud-button-filled {\n\t\twidth: 100%;\n\t\theight: 100%;\n\t\tbox-shadow: none;\n\t\tbackground-color: transparent;\n\t\tborder-radius: 50%;\n\t}\n\n\t.mud-badge-root .mud-badge-wrapper {\n\t\tleft: -27%;\n\t}\n    .custom-bage .mud-badge.mud-badge-top.right.mud-badge-overlap {\n        inset: auto auto calc(100% - 12px) calc(100% - 5px);\n    }\n</style>");
			GetDetailsPanelContent(builder);
		}

		/// <summary>
		/// Autosave entry of the pieces: same as JustSave, with the arguments in the callers' order.
		/// </summary>
		private Task JustSaveAsync(bool autoSave, ConnectionResult con, bool whenTaskOpening, string source)
			=> JustSave(source, autoSave, whenTaskOpening, con);

		private void BuildFilterHeaderContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudText>(53);
			builder.AddComponentParameter(54, "Typo", Typo.h6);
			builder.AddComponentParameter(55, "Class", "px-4 pt-2");
			builder.AddAttribute(56, "ChildContent", (RenderFragment)(text =>
				text.AddContent(57, "Компьютеры задания (" + (job?.HostList.Count() ?? 0) + ")")));
			builder.CloseComponent();
		}

		// Фильтр списка ПК по состоянию
		private void BuildFilterStatusContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudButton>(94);
			builder.AddComponentParameter(95, "Variant", Variant.Text);
			builder.AddComponentParameter(96, "Size", Size.Small);
			builder.AddComponentParameter(97, "Color", HostStatusFilterOn ? Color.Info : Color.Default);
			builder.AddComponentParameter(98, "StartIcon", Icons.Material.Filled.FilterList);
			builder.AddComponentParameter(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenStatusFilter));
			builder.AddAttribute(100, "ChildContent", (RenderFragment)(text => text.AddContent(101, "Фильтр по состоянию")));
			builder.CloseComponent();
			if (HostStatusFilterOn)
			{
				builder.OpenComponent<MudIconButton>(102);
				builder.AddComponentParameter(103, "Icon", Icons.Material.Filled.Clear);
				builder.AddComponentParameter(104, "Size", Size.Small);
				builder.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetStatusFilter));
				builder.CloseComponent();
			}
			builder.OpenComponent<MudPopover>(106);
			builder.AddComponentParameter(107, "Open", StatusFilterIsOpened);
			builder.AddComponentParameter(108, "AnchorOrigin", Origin.BottomLeft);
			builder.AddComponentParameter(109, "TransformOrigin", Origin.TopLeft);
			builder.AddAttribute(110, "ChildContent", (RenderFragment)(popover =>
			{
				popover.OpenComponent<MudStack>(111);
				popover.AddComponentParameter(112, "Class", "pa-3");
				popover.AddAttribute(113, "ChildContent", (RenderFragment)(stack =>
				{
					StatusCheckBox(stack, 114, "Недоступные", StatusFilterGray, v => StatusFilterGray = v);
					StatusCheckBox(stack, 120, "Неприменимые", StatusFilterInapplicable, v => StatusFilterInapplicable = v);
					StatusCheckBox(stack, 126, "С предупреждениями", StatusFilterWarning, v => StatusFilterWarning = v);
					stack.OpenComponent<MudButton>(132);
					stack.AddComponentParameter(133, "Variant", Variant.Outlined);
					stack.AddComponentParameter(134, "Size", Size.Small);
					stack.AddComponentParameter(135, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => { await GetItems(); await CloseStatusFilter(); }));
					stack.AddAttribute(136, "ChildContent", (RenderFragment)(text => text.AddContent(137, "Применить")));
					stack.CloseComponent();
				}));
				popover.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void StatusCheckBox(RenderTreeBuilder builder, int seq, string label, bool value, System.Action<bool> set)
		{
			builder.OpenComponent<MudCheckBox<bool>>(seq);
			builder.AddComponentParameter(seq + 1, "Value", value);
			builder.AddComponentParameter(seq + 2, "ValueChanged", EventCallback.Factory.Create<bool>(this, set));
			builder.AddComponentParameter(seq + 3, "Label", label);
			builder.AddComponentParameter(seq + 4, "Dense", true);
			builder.CloseComponent();
		}

		// Действия над списком ПК и сам список
		private void BuildFilterActionsContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudStack>(190);
			builder.AddComponentParameter(191, "Row", true);
			builder.AddComponentParameter(192, "Class", "px-3 flex-wrap");
			builder.AddAttribute(193, "ChildContent", (RenderFragment)(stack =>
			{
				ActionButton(stack, 194, "Выбрать все", () => AllHostsSelect(true), false);
				ActionButton(stack, 200, "Снять выбор", () => AllHostsSelect(false), false);
				ActionButton(stack, 206, "Удалить выбранные", DeleteSelectedHosts, !EditHostListEnabled);
				bool taskMode = session.area?.manager?.TaskMode == true;
				ActionButton(stack, 212, taskMode ? "Завершить правку" : "Изменить список", () => EditHostList(!taskMode), !EditHostListEnabled);
				ActionButton(stack, 218, "Проверить ПК", StartBigValidateHostList, BigValidationStarted || Items.Count == 0);
				ActionButton(stack, 254, "Опросить агентов", CallAgents, Items.Count == 0);
			}));
			builder.CloseComponent();
			builder.OpenComponent<MudItem>(260);
			builder.AddComponentParameter(261, "xs", 12);
			builder.AddAttribute(262, "ChildContent", (RenderFragment)BuildHostList);
			builder.CloseComponent();
		}

		private void ActionButton(RenderTreeBuilder builder, int seq, string text, System.Func<Task> click, bool disabled)
		{
			builder.OpenComponent<MudButton>(seq);
			builder.AddComponentParameter(seq + 1, "Variant", Variant.Outlined);
			builder.AddComponentParameter(seq + 2, "Size", Size.Small);
			builder.AddComponentParameter(seq + 3, "Disabled", disabled);
			builder.AddComponentParameter(seq + 4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, click));
			builder.AddAttribute(seq + 5, "ChildContent", (RenderFragment)(t => t.AddContent(0, text)));
			builder.CloseComponent();
		}

		// Список ПК задания
		private void BuildHostList(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTable<HostModel>>(300);
			builder.AddComponentParameter(301, "id", "host_table");
			builder.AddComponentParameter(302, "Items", Items);
			builder.AddComponentParameter(303, "Dense", dense);
			builder.AddComponentParameter(304, "Hover", hover);
			builder.AddComponentParameter(305, "Striped", striped);
			builder.AddComponentParameter(306, "Bordered", bordered);
			builder.AddComponentParameter(307, "FixedHeader", fixed_header);
			builder.AddComponentParameter(308, "FixedFooter", fixed_footer);
			builder.AddComponentParameter(309, "RowsPerPage", rowsPerPage);
			builder.AddComponentParameter(310, "Height", "calc(50vh)");
			builder.AddComponentParameter(311, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<HostModel>>(this, e => HostButtonClick(e.Item)));
			builder.AddComponentParameter(312, "HeaderContent", (RenderFragment)(header =>
			{
				header.OpenComponent<MudTh>(313);
				header.CloseComponent();
				header.OpenComponent<MudTh>(314);
				header.AddAttribute(315, "ChildContent", (RenderFragment)(t => t.AddContent(316, "Компьютер")));
				header.CloseComponent();
				header.OpenComponent<MudTh>(317);
				header.AddAttribute(318, "ChildContent", (RenderFragment)(t => t.AddContent(319, "Состояние")));
				header.CloseComponent();
			}));
			builder.AddComponentParameter(320, "RowTemplate", (RenderFragment<HostModel>)(context => row =>
			{
				row.OpenComponent<MudTd>(321);
				row.AddAttribute(322, "ChildContent", HostStateButton(context));
				row.CloseComponent();
				row.OpenComponent<MudTd>(323);
				row.AddComponentParameter(324, "Style", GetHostButtonStyle(context));
				row.AddAttribute(325, "ChildContent", HostCellTemplate(context));
				row.CloseComponent();
				row.OpenComponent<MudTd>(326);
				row.AddAttribute(327, "ChildContent", (RenderFragment)(cell =>
				{
					cell.AddContent(328, HostCommandState(context));
					if (!string.IsNullOrEmpty(context.ValidateMessage))
						cell.AddContent(329, HostValidateMessage(context));
				}));
				row.CloseComponent();
			}));
			builder.AddComponentParameter(330, "PagerContent", (RenderFragment)BuildPagerHeader);
			builder.AddComponentReferenceCapture(331, CaptureHostTable);
			builder.CloseComponent();
		}

		// Правая колонка: этапы задания и его описание (или выбор ПК задания)
		private void BuildHostsContent(RenderTreeBuilder builder)
		{
			builder.AddContent(515, (RenderFragment)RenderTaskTimeline);
			// Правка списка ПК (EditHostList): BuildTaskBody shows the computers view for the job
			if (session.area?.manager?.TaskMode == true)
				builder.AddContent(516, (RenderFragment)BuildTaskBody);
			else
				builder.AddContent(517, (RenderFragment)BuildCommandForm);
		}

		private void BuildCommandForm(RenderTreeBuilder builder)
		{
			RenderJobPanel(builder);
		}
	}
}
