/*
 * Renders the action controls of the task launcher: a copy menu and copy button, new-task, stop
 * and send buttons, a stack of state alerts, and a side drawer with host details. Each Build
 * method writes one fragment into the RenderTreeBuilder passed in. Clicks are routed to Copy,
 * NewTask, StopCompositeTask and ValidateAndSend. Enabled states come from CopyEnabled and
 * StartEnabled, and the alerts read counts and validation results from job. The drawer keeps its
 * open state in HostInfoVisible and stores the rendered HostInfo component in the hostInfo field.
 */
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components;

public partial class TaskLauncher
{
	/// <summary> Меню создания копии задания </summary>
	private void BuildCopyMenu(RenderTreeBuilder __builder)
	{
		// The menu opens on a left click and unfolds from the bottom centre of its activator. The
		// renderer's diff matches frames by their sequence number, so each number in these methods
		// must stay fixed for its call site.
		__builder.OpenComponent<MudMenu>(972);
		__builder.AddComponentParameter(973, "AnchorOrigin", Origin.BottomCenter);
		__builder.AddComponentParameter(974, "TransformOrigin", Origin.TopLeft);
		__builder.AddComponentParameter(975, "Ripple", false);
		__builder.AddComponentParameter(976, "ActivationEvent", MouseEvent.LeftClick);
		// The activator is a small copy button inside a tooltip. Delay and duration are zero, so
		// the tooltip shows and hides at once.
		__builder.AddAttribute(977, "ActivatorContent", (RenderFragment)((__builder2) =>
		{
			__builder2.OpenComponent<MudTooltip>(978);
			__builder2.AddComponentParameter(979, "Delay", 0d);
			__builder2.AddComponentParameter(980, "Duration", 0d);
			__builder2.AddComponentParameter(981, "Text", "Создать копию задания");
			__builder2.AddAttribute(982, "ChildContent", (RenderFragment)((__builder3) =>
			{
				__builder3.OpenComponent<MudFab>(983);
				__builder3.AddComponentParameter(984, "Color", Color.Info);
				__builder3.AddComponentParameter(985, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8 7h11v14H8z\" opacity=\".3\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>");
				__builder3.AddComponentParameter(986, "DropShadow", false);
				__builder3.AddComponentParameter(987, "Size", Size.Small);
				__builder3.CloseComponent();
			}
			));
			__builder2.CloseComponent();
		}
		));
		// The two items differ only in the flag passed to Copy: false for the first item and true
		// for the second. Their labels tie false to copying just this stage and true to copying
		// the whole composite task.
		__builder.AddAttribute(988, "ChildContent", (RenderFragment)((__builder2) =>
		{
			__builder2.OpenComponent<MudMenuItem>(989);
			__builder2.AddComponentParameter(990, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Copy(false)));
			__builder2.AddAttribute(991, "ChildContent", (RenderFragment)((__builder3) =>
			{
				// The label is emitted as static markup, so the surrounding line breaks and tabs
				// become part of the item's content.
				__builder3.AddMarkupContent(992, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tСоздать копию (только этот этап)\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
			}
			));
			__builder2.CloseComponent();
			// Whitespace between the two items carries only layout text and has no behaviour.
			__builder2.AddMarkupContent(993, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
			__builder2.OpenComponent<MudMenuItem>(994);
			__builder2.AddComponentParameter(995, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Copy(true)));
			__builder2.AddAttribute(996, "ChildContent", (RenderFragment)((__builder3) =>
			{
				__builder3.AddMarkupContent(997, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tСоздать копию (все составное задание)\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
			}
			));
			__builder2.CloseComponent();
		}
		));
		__builder.CloseComponent();
	}

	/// <summary> Кнопка создания копии этапа </summary>
	private void BuildCopyFab(RenderTreeBuilder __builder)
	{
		// This standalone button always copies only the current stage by calling Copy(false).
		// Unlike the menu, it can be disabled.
		__builder.OpenComponent<MudFab>(1003);
		__builder.AddComponentParameter(1004, "Color", Color.Info);
		__builder.AddComponentParameter(1005, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8 7h11v14H8z\" opacity=\".3\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>");
		__builder.AddComponentParameter(1006, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Copy(false)));
		__builder.AddComponentParameter(1007, "DropShadow", false);
		__builder.AddComponentParameter(1008, "Size", Size.Small);
		// CopyEnabled is read each time the fragment is rebuilt, so the disabled state changes
		// only after a re-render.
		__builder.AddComponentParameter(1009, "Disabled", !CopyEnabled());
		__builder.CloseComponent();
	}

	/// <summary> Кнопка создания нового задания </summary>
	private void BuildNewTaskFab(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudFab>(1015);
		__builder.AddComponentParameter(1016, "Color", Color.Info);
		__builder.AddComponentParameter(1017, "StartIcon", Icons.Material.Outlined.Add);
		__builder.AddComponentParameter(1018, "DropShadow", false);
		// NewTask is passed as a method group. The EventCallback targets this component, so the
		// component re-renders after the handler finishes.
		__builder.AddComponentParameter(1019, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NewTask));
		__builder.AddComponentParameter(1020, "Size", Size.Small);
		__builder.CloseComponent();
	}

	/// <summary> Кнопка остановки задания </summary>
	private void BuildStopFab(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudFab>(1028);
		__builder.AddComponentParameter(1029, "Label", "Остановить");
		__builder.AddComponentParameter(1030, "Size", Size.Small);
		__builder.AddComponentParameter(1031, "Color", Color.Info);
		__builder.AddComponentParameter(1032, "StartIcon", "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M12,2C6.48,2,2,6.48,2,12c0,5.52,4.48,10,10,10s10-4.48,10-10C22,6.48,17.52,2,12,2z M12,20c-4.42,0-8-3.58-8-8s3.58-8,8-8 s8,3.58,8,8S16.42,20,12,20z M16,16H8V8h8V16z\"/>");
		__builder.AddComponentParameter(1033, "Class", "mt-4");
		__builder.AddComponentParameter(1034, "Style", "width:190px;text-transform:none;");
		// Through EventCallback, the awaited OnStopClick lets the component re-render once
		// StopCompositeTask completes, not just when the click starts.
		__builder.AddComponentParameter(1035, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnStopClick));
		__builder.CloseComponent();
	}

	/// <summary>
	/// The mouse event data is ignored. The handler exists only to await the stop operation.
	/// </summary>
	private async Task OnStopClick(MouseEventArgs e)
	{
		await StopCompositeTask();
	}

	/// <summary> Кнопка отправки задания </summary>
	private void BuildSendFab(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudFab>(1042);
		// The label comes from ButtonSendLabel rather than a literal, so the button text can
		// change between renders.
		__builder.AddComponentParameter(1043, "Label", ButtonSendLabel);
		__builder.AddComponentParameter(1044, "Size", Size.Small);
		__builder.AddComponentParameter(1045, "Color", Color.Info);
		__builder.AddComponentParameter(1046, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M8 5v14l11-7z\"/>");
		__builder.AddComponentParameter(1047, "Class", "mt-4");
		__builder.AddComponentParameter(1048, "Style", "width:190px;text-transform:none;");
		// When StartEnabled is false, the button cannot raise OnSendClick.
		__builder.AddComponentParameter(1049, "Disabled", !StartEnabled);
		__builder.AddComponentParameter(1050, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSendClick));
		__builder.CloseComponent();
	}

	private async Task OnSendClick(MouseEventArgs e)
	{
		// Both flags passed to ValidateAndSend are false; everything else about the send is left
		// to that method.
		await ValidateAndSend(false, false);
	}

	/// <summary> Предупреждения о состоянии задания </summary>
	private void BuildAlerts(RenderTreeBuilder __builder)
	{
		// Row is false, so the alerts stack vertically in the order they are added below.
		__builder.OpenComponent<MudStack>(1055);
		__builder.AddComponentParameter(1056, "Row", false);
		__builder.AddAttribute(1057, "ChildContent", (RenderFragment)((__builder2) =>
		{
			// The first three checks form an if/else-if chain, so at most one of them shows. For
			// example, with two inapplicable objects and an unvalidated composite task, only the
			// inapplicable error appears, and the validation errors wait until that count drops to
			// zero.
			if (!job.HideInapplicable && job.InapplicableCount() > 0)
			{
				__builder2.OpenComponent<MudAlert>(1058);
				__builder2.AddComponentParameter(1059, "Severity", Severity.Error);
				__builder2.AddComponentParameter(1060, "Dense", true);
				__builder2.AddComponentParameter(1061, "Class", "my-3");
				__builder2.AddComponentParameter(1062, "Style", "max-width:300px;");
				__builder2.AddAttribute(1063, "ChildContent", (RenderFragment)((__builder3) =>
				{
					__builder3.AddMarkupContent(1064, "<div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tЗадание не может быть выполнено,\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tпока в списке компьютеров есть неприменимые объекты.\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t</div>");
				}
				));
				__builder2.CloseComponent();
			}
			else if (job.CompositeTask is not null && !job.CompositeTask.Validated)
			{
				if (!job.HideInapplicable)
				{
					__builder2.OpenComponent<MudAlert>(1065);
					__builder2.AddComponentParameter(1066, "Severity", Severity.Error);
					__builder2.AddComponentParameter(1067, "Dense", true);
					__builder2.AddComponentParameter(1068, "Class", "my-3");
					__builder2.AddComponentParameter(1069, "Style", "max-width:300px;");
					__builder2.AddAttribute(1070, "ChildContent", (RenderFragment)((__builder3) =>
					{
						__builder3.OpenElement(1071, "div");
						__builder3.AddMarkupContent(1072, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tЗадание не может быть выполнено:<br>");
						// Each validation error gets its own div, under a heading that ends with a
						// line break. An empty ValidateErrors list leaves only the heading.
						foreach (var err in job.CompositeTask.ValidateErrors)
						{
							__builder3.OpenElement(1073, "div");
							__builder3.AddContent(1074, err);
							__builder3.CloseElement();
						}
						__builder3.CloseElement();
					}
					));
					__builder2.CloseComponent();
				}
			}
			else if (!job.HideGray && job.GrayCount() > 0)
			{
				__builder2.OpenComponent<MudAlert>(1075);
				__builder2.AddComponentParameter(1076, "Severity", Severity.Warning);
				__builder2.AddComponentParameter(1077, "Dense", true);
				__builder2.AddComponentParameter(1078, "Class", "my-3");
				__builder2.AddComponentParameter(1079, "Style", "max-width:300px;");
				__builder2.AddAttribute(1080, "ChildContent", (RenderFragment)((__builder3) =>
				{
					__builder3.AddMarkupContent(1081, "<div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tНедоступные в данный момент агенты\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tполучат задание\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tсразу после  появления в сети\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t</div>");
				}
				));
				__builder2.CloseComponent();
			}
			// This check stands outside the chain, so the warnings alert can appear alongside any
			// one of the alerts above.
			if (job.WarningsCount() > 0)
			{
				__builder2.OpenComponent<MudAlert>(1082);
				__builder2.AddComponentParameter(1083, "Severity", Severity.Warning);
				__builder2.AddComponentParameter(1084, "Dense", true);
				__builder2.AddComponentParameter(1085, "Class", "my-3");
				__builder2.AddComponentParameter(1086, "Style", "max-width:300px;");
				__builder2.AddAttribute(1087, "ChildContent", (RenderFragment)((__builder3) =>
				{
					__builder3.AddMarkupContent(1088, "<div>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tЕсть компьютеры\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tс предупреждением\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t</div>");
				}
				));
				__builder2.CloseComponent();
			}
		}
		));
		__builder.CloseComponent();
	}

	/// <summary> Панель с параметрами хоста </summary>
	private void BuildHostInfoDrawer(RenderTreeBuilder __builder)
	{
		// The drawer opens from the end edge and is a temporary variant without an overlay. Its
		// fixed 1001px width is set by inline style.
		__builder.OpenComponent<MudDrawer>(1092);
		__builder.AddComponentParameter(1093, "Class", "border-l-4 border-solid mud-border-default justify-content-start");
		__builder.AddComponentParameter(1094, "Anchor", Anchor.End);
		__builder.AddComponentParameter(1095, "Style", "width:1001px;");
		__builder.AddComponentParameter(1096, "Overlay", false);
		__builder.AddComponentParameter(1097, "Open", HostInfoVisible);
		// OpenChanged completes the two-way binding. The new state is stored first, so that the
		// Refresh call that follows sees the updated HostInfoVisible.
		__builder.AddComponentParameter(1098, "OpenChanged", EventCallback.Factory.Create<bool>(this, (bool e) =>
		{
			HostInfoVisible = e;
			Refresh("", false);
		}
		));
		__builder.AddComponentParameter(1099, "Elevation", 0);
		__builder.AddComponentParameter(1100, "Variant", DrawerVariant.Temporary);
		__builder.AddAttribute(1101, "ChildContent", (RenderFragment)((__builder2) =>
		{
			__builder2.OpenComponent<MudItem>(1102);
			__builder2.AddComponentParameter(1103, "Class", "px-4 pt-4 align-self-start");
			__builder2.AddAttribute(1104, "ChildContent", (RenderFragment)((__builder3) =>
			{
				__builder3.OpenComponent<MudTooltip>(1105);
				__builder3.AddComponentParameter(1106, "Delay", 0d);
				__builder3.AddComponentParameter(1107, "Duration", 0d);
				__builder3.AddComponentParameter(1108, "Text", "Закрыть");
				__builder3.AddAttribute(1109, "ChildContent", (RenderFragment)((__builder4) =>
				{
					__builder4.OpenComponent<MudIconButton>(1110);
					__builder4.AddComponentParameter(1111, "Icon", Icons.Material.Filled.Close);
					// The close button goes through CloseHostInfo instead of setting
					// HostInfoVisible directly. Any extra work on closing therefore stays in that
					// one method.
					__builder4.AddComponentParameter(1112, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseHostInfo()));
					__builder4.CloseComponent();
				}
				));
				__builder3.CloseComponent();
			}
			));
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(1113, "\r\n\r\n\t\t\t\t");
			__builder2.OpenComponent<MudItem>(1114);
			__builder2.AddComponentParameter(1115, "xs", 12);
			__builder2.AddComponentParameter(1116, "Class", "mud-width-full px-0");
			__builder2.AddAttribute(1117, "ChildContent", (RenderFragment)((__builder3) =>
			{
				__builder3.OpenComponent<HostInfo>(1118);
				// The HostInfo component receives HostInfoHost as its host parameter each time the
				// drawer content is rebuilt.
				__builder3.AddComponentParameter(1119, "host", HostInfoHost);
				// The renderer sets hostInfo only after the component instance exists. Code that
				// calls into hostInfo must wait until the drawer content has rendered at least
				// once.
				__builder3.AddComponentReferenceCapture(1120, (__value) =>
				{
					hostInfo = (HostInfo)__value;
				}
				);
				__builder3.CloseComponent();
			}
			));
			__builder2.CloseComponent();
		}
		));
		__builder.CloseComponent();
	}
}
