/*
 * Shows the notifications raised by the notify service as a MudBlazor table inside a drawer, one
 * row per notification with an icon, time, source, message and a delete button. On initialization
 * the component subscribes to the service's Notify event and takes its list from the service. Each
 * event appends the sender to that list and re-renders. Deleting goes through the service,
 * followed by a re-render. Dispose removes the subscription.
 */
using Welletec.GARVANEX.Console.Data.Services;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// Компонент отображения <see cref="DrawerWindow"/> с информацйией об уведомлениях создаваемых при оценке репозиториев
	/// </summary>
	public class NotifyWindow: ComponentPlus
	{
		List < Notify > notifies = new List < Notify >();

		/// <summary>
		/// При инициализации подписка на EventHandler добавления уведомлений
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			// Subscribe before reading the list, so an event raised between the two steps is not
			// lost.
			notifyService.Notify += OnNotify;
			notifies = notifyService.Notifies;
		}

		/// <summary>
		/// При освобождении отписка от EventHandler добавления уведомления
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// Without unsubscribing, the service's event would keep this component alive and call
			// Refresh on it after it has been disposed.
			notifyService.Notify -= OnNotify;
		}


		private void OnNotify(object? sender, EventArgs eargs)
		{
			// Events whose sender is not a Notify are ignored, so the table neither changes nor
			// re-renders.
			if (sender is Notify notify)
			{
				notifies.Add(notify);
				Refresh();
			}
		}

		/// <summary>
		/// Removal goes to the service, not to the local list; the table then shows whatever the
		/// list holds after that call.
		/// </summary>
		void DeleteNotify(Notify notify)
		{
			notifyService.DeleteNotify(notify);
			Refresh();
		}

		/// <summary>
		/// Разметка таблицы уведомлений
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The sequence numbers passed to the builder mark fixed positions for Blazor's
			// diffing, so each call keeps its own constant number even inside lambdas.
			builder.AddMarkupContent(0, "<style>\n\t.custom .mud-drawer {\n\t\tcolor: var(--mud-palette-info) !important;\n\t\tborder: 1px;\n\t}\n</style>\n\n\n");

			builder.OpenComponent<MudTable<Notify>>(1);
			builder.AddComponentParameter(2, "Items", (IEnumerable<Notify>)notifies);
			builder.AddComponentParameter(3, "Dense", true);
			builder.AddComponentParameter(4, "Hover", true);
			builder.AddComponentParameter(5, "Bordered", true);
			builder.AddComponentParameter(6, "Striped", false);
			builder.AddComponentParameter(7, "FixedHeader", true);
			builder.AddComponentParameter(8, "FixedFooter", true);
			// When the drawer is docked at the bottom the table is given the shorter height,
			// calc(30vh + 1.3rem); otherwise it gets calc(70vh + 5.74rem).
			builder.AddComponentParameter(9, "Height", session.NotifyDrawerBottom ? "calc(30vh + 1.3rem)" : "calc(70vh + 5.74rem)");
			builder.AddComponentParameter(10, "Style", "width:100%;");
			builder.AddComponentParameter(11, "class", "my-10");
			builder.AddComponentParameter(12, "Elevation", 2);
			builder.AddComponentParameter(13, "Breakpoint", Breakpoint.None);

			// The four col elements line up with the four MudTd cells the row template emits, in
			// the same order: icon, time, source, message.
			RenderFragment colGroup = cols =>
			{
				cols.AddMarkupContent(15, "<col class=\"colgroup-none-lg\" style=\"width: fit-content;min-width: 25px;\"> \n\t\t<col class=\"colgroup-none-lg\" style=\"width: 25px;min-width: 25px;max-width:25px;\"> \n\t\t<col class=\"colgroup-none-lg\" style=\"width: 25px;min-width: 25px;max-width:25px;\"> \t\t\n\t\t<col class=\"colgroup-none-lg\" style=\"width: fit-content;min-width:3rem;\">");
			};
			builder.AddAttribute(14, "ColGroup", colGroup);

			// Each row's lambdas capture their own context, so every delete button acts on the
			// notification of its own row.
			RenderFragment<Notify> rowTemplate = context => row =>
			{
				// Иконка уведомления
				row.OpenComponent<MudTd>(17);
				row.AddComponentParameter(18, "Class", "pa-2");
				row.AddComponentParameter(19, "Style", "text-align:center;");
				row.AddAttribute(20, "ChildContent", (RenderFragment)(cell =>
				{
					cell.OpenComponent<MudIcon>(21);
					cell.AddComponentParameter(22, "Icon", context.GetIcon());
					cell.AddComponentParameter(23, "Color", context.GetIconColor());
					cell.CloseComponent();
				}));
				row.CloseComponent();

				// Время уведомления
				row.OpenComponent<MudTd>(25);
				row.AddComponentParameter(26, "Class", "pa-2");
				row.AddAttribute(27, "ChildContent", (RenderFragment)(cell =>
				{
					// Formats the time as two-digit day, month and year, then a 24-hour time with
					// no seconds.
					cell.AddContent(28, context.NotifyTime.ToString("dd.MM.yy HH:mm"));
				}));
				row.CloseComponent();

				// Источник уведомления
				row.OpenComponent<MudTd>(30);
				row.AddComponentParameter(31, "Class", "pa-2");
				row.AddAttribute(32, "ChildContent", (RenderFragment)(cell =>
				{
					cell.AddContent(33, context.Source);
				}));
				row.CloseComponent();

				// Текст уведомления и кнопка удаления
				row.OpenComponent<MudTd>(35);
				// The flex classes place the message and the delete button on one line at opposite
				// ends of the cell.
				row.AddComponentParameter(36, "Class", "pa-2 d-flex gap-5 justify-content-between");
				row.AddAttribute(37, "ChildContent", (RenderFragment)(cell =>
				{
					cell.OpenComponent<MudText>(38);
					cell.AddComponentParameter(39, "Typo", Typo.subtitle2);
					cell.AddComponentParameter(40, "Class", "align-self-center");
					cell.AddAttribute(41, "ChildContent", (RenderFragment)(text =>
					{
						text.AddContent(42, context.Message);
					}));
					cell.CloseComponent();

					cell.OpenComponent<MudTooltip>(44);
					cell.AddComponentParameter(45, "Text", "Удалить уведомление");
					cell.AddComponentParameter(46, "Style", "width: auto !important;");
					cell.AddAttribute(47, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(48);
						tooltip.AddComponentParameter(49, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
						// Because the callback's receiver is this component, Blazor re-renders it
						// after the click in addition to the Refresh inside DeleteNotify.
						tooltip.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteNotify(context)));
						tooltip.CloseComponent();
					}));
					cell.CloseComponent();
				}));
				row.CloseComponent();
			};
			builder.AddAttribute(16, "RowTemplate", rowTemplate);

			builder.CloseComponent();
		}
	}
}
