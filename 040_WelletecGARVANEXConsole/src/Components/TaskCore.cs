/*
 * Builds three hand-written Blazor render fragments for the task editor: a picker for an
 * executable with a command-line arguments field, a picker for an installed product to
 * reconfigure, and a picker for an installed product to uninstall. The two product pickers add a
 * WindowsScripts editor once a product is chosen. Each fragment composes a MudAutocomplete of
 * StorageItem with header, row, empty-result and overflow templates, then status messages. They
 * share component state: job.Locked switches the whole form to read-only, selData holds the chosen
 * package and the list limit, and every picker stores itself in autocompleteTask. Selection,
 * search and reset go through the class's own handlers, and edits are written straight into the
 * parameter object passed in.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.WinRepo;
using Google.Protobuf;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Microsoft.JSInterop;
using Proto;

namespace Welletec.GARVANEX.Console.Components
{
	public partial class TaskCore : ComponentPlus
	{
		/// <summary>
		/// Файл .exe
		/// </summary>
		private RenderFragment CreateFile(WinRunExeParameter exeParam)
		{
			// The lambda is not run here but each time Blazor renders the fragment, so job,
			// selData and exeParam are read at render time and a later change plus a re-render is
			// reflected without calling CreateFile again.
			return builder =>
			{
				// Sequence numbers 200 to 265 are fixed per source position so Blazor's diff can
				// match frames between renders. Nested templates below get their own builder, so
				// their small numbers do not clash with these.
				builder.OpenComponent<MudAutocomplete<StorageItem>>(200);
				// When the job is locked the placeholder comes from the parameter's stored
				// description, with NoEmpty given the not-found path as the second value.
				// Otherwise it shows the "select a file from the list" prompt; the choice is made
				// inside ConsoleUtils.GetPlaceholder.
				builder.AddComponentParameter(201, nameof(MudAutocomplete<StorageItem>.Placeholder), ConsoleUtils.GetPlaceholder(job.Locked, "Выберите файл из списка", exeParam.Description.NoEmpty(exeParam.NotFoundFilePath)));
				builder.AddComponentParameter(202, nameof(MudAutocomplete<StorageItem>.Label), "Программа");
				builder.AddComponentParameter(203, nameof(MudAutocomplete<StorageItem>.Variant), Variant.Outlined);
				builder.AddComponentParameter(204, nameof(MudAutocomplete<StorageItem>.Clearable), !job.Locked);
				// The same selData.MaxAutocompleteItems limit is used by all three pickers; when a
				// search returns more, MudBlazor shows MoreItemsTemplate instead of the extra
				// rows.
				builder.AddComponentParameter(205, nameof(MudAutocomplete<StorageItem>.MaxItems), selData.MaxAutocompleteItems);
				// In this picker the adornment button opens PackagesFinderDialog with
				// GetSelectParams(false). The two product pickers route the same button to
				// OnSearchItemClickAsync instead.
				builder.AddComponentParameter(206, nameof(MudAutocomplete<StorageItem>.OnAdornmentClick),
					EventCallback.Factory.Create<MouseEventArgs>(
						this, () => OpenDialogAsync<PackagesFinderDialog>(GetSelectParams(false))));
				// The null-conditional makes the picker start empty when no package is selected
				// yet.
				builder.AddComponentParameter(207, nameof(MudAutocomplete<StorageItem>.Value), selData.Package?.Item);
				// A pick is forwarded to OnSelectProduct with two extra false arguments. The
				// product pickers pass the OnSelectProduct method group without them.
				builder.AddComponentParameter(208, nameof(MudAutocomplete<StorageItem>.ValueChanged), EventCallback.Factory.Create<StorageItem>(this, (i) => OnSelectProduct(i, false, false)));
				// Clearing the field runs OnResetClick only. The uninstall picker also calls
				// Refresh after it.
				builder.AddComponentParameter(209, nameof(MudAutocomplete<StorageItem>.OnClearButtonClick), EventCallback.Factory.Create<MouseEventArgs>(this, OnResetClick));
				// MudAutocomplete calls SearchExe with the typed text to get the candidate items;
				// SearchExe is not the installed-product search used by the other two forms.
				builder.AddComponentParameter(210, nameof(MudAutocomplete<StorageItem>.SearchFunc), SearchExe);
				builder.AddComponentParameter(211, nameof(MudAutocomplete<StorageItem>.Margin), Margin.Dense);
				builder.AddComponentParameter(212, nameof(MudAutocomplete<StorageItem>.Dense), true);
				// Display text falls back in order: SourcePath, then File.Path, then empty. For
				// example, an item with SourcePath null and File.Path "setup.exe" shows
				// "setup.exe", and a null item shows "".
				builder.AddComponentParameter(213, nameof(MudAutocomplete<StorageItem>.ToStringFunc), (StorageItem i) => i?.SourcePath ?? i?.File.Path ?? "");
				builder.AddComponentParameter(214, nameof(MudAutocomplete<StorageItem>.Disabled), job.Locked);
				// The header row has four columns (name, version, platform, size) with the same
				// col-5/col-4/col-2/col-2 widths as the row template. The two must stay in step or
				// headings and values will misalign.
				builder.AddAttribute(215, nameof(MudAutocomplete<StorageItem>.BeforeItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(17, @"
						<div class='mud-list-item-icon mud-list-item' style='padding-left:0px'>
							<div class='mud-list-item-content'>
								<div class='mud-list-item-text mud-list-item-text-primary mud-typography mud-typography-body2'>
									<div class='row align-items-center' style='margin-left:-1px'>
										<div class='col-5'><b>Наименование</b></div>
										<div class='col-4'><b>Версия</b></div>
										<div class='col-2'><b style='overflow: hidden; white-space: nowrap; direction: rtl; text-overflow: ending;'>Платформа</b></div>
										<div class='col-2'><b>Размер</b></div>
									</div>
								</div>
							</div>
						</div>");
				}));
				// Each result row is assembled from raw markup pieces interleaved with AddContent
				// calls. Item values are therefore added as text nodes rather than pasted into the
				// HTML string.
				builder.AddAttribute(222, nameof(MudAutocomplete<StorageItem>.ItemTemplate), (RenderFragment<StorageItem>)(i => builder =>
				{
					builder.AddMarkupContent(20, @"
					<MudList Class=""mud-selectable"">
						<MudListItem>
							<MudText>
								<div class=""row align-items-center"">
									<div class=""col-5"">");
					builder.AddContent(21, i.Name);
					builder.AddMarkupContent(22, "</div>\r\n<div class=\"col-4\">");
					builder.AddContent(23, i.Version);
					// The platform text is written twice, once after the data-title= fragment and
					// once as the cell's visible text. Both come from GetPlatformString applied to
					// the file's Attribytes flags.
					builder.AddMarkupContent(24, "</div>\r\n<div class=\"col-2\"\r\n data-title=");
					builder.AddContent(25, AppStorageExtension.GetPlatformString(i.File.Attribytes));
					builder.AddMarkupContent(26, "\r\nstyle=\"overflow: hidden; white-space: nowrap; direction: rtl; text-overflow: ending;\">");
					builder.AddContent(27, AppStorageExtension.GetPlatformString(i.File.Attribytes));
					builder.AddMarkupContent(28, "</div>\r\n<div class=\"col-2\">");
					// The size column shows the item's Length formatted by
					// ConsoleUtils.GetFileSize, not the raw byte count.
					builder.AddContent(29, ConsoleUtils.GetFileSize(i.Length));
					builder.AddMarkupContent(30, "</div>\r\n</div>\r\n\t\t\t\t\t\t\t</MudText>\r\n\t\t\t\t\t\t</MudListItem>\r\n\t\t\t\t\t</MudList>\r\n\t\t\t\t");
				}));
				// Shown when the search function returns no items; the message reads "nothing
				// found".
				builder.AddAttribute(234, nameof(MudAutocomplete<StorageItem>.NoItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(39, @"
						<div class='mud-select-item-text' Style='overflow: hidden; direction: rtl; text-overflow: ending;'>
							<div class='row align-items-center'  style='margin-left:-1px'>
								<div class='col-5 '>
									<MudText Class='pa-2 d-flex justify-center'>Ничего не найдено</MudText>
								</div>
								<div class='col-2'></div>
							</div>
						</div>");
				}));
				// Shown when results exceed MaxItems. It asks the user to type at least two
				// characters to narrow the search.
				builder.AddAttribute(240, nameof(MudAutocomplete<StorageItem>.MoreItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(47, @"
						<div  class='mud-select-item-text' Style='overflow: hidden; direction: rtl; text-overflow: ending;'>
							<div class=""row align-items-center""  style='margin-left:-1px'>
								<div class=""col-5"">
									<MudText Class=""pa-2 d-flex justify-center"" Style=""padding-top:10px;"">Для уточнения результатов поиска, введите минимум 2 символа</MudText>
								</div>
								<div class=""col-2""></div>
							</div>
						</div>");
				}));
				// All three pickers write to the same autocompleteTask field, so it holds
				// whichever picker was rendered most recently.
				builder.AddComponentReferenceCapture(247, obj => autocompleteTask = (MudAutocomplete<StorageItem>?)obj);
				builder.CloseComponent();

				// The red "file not found" line appears only for an unlocked job. Because the
				// archive warning is the else-branch, an unlocked job whose file is missing never
				// shows both messages.
				if (exeParam.NotFound && !job.Locked)
				{
					builder.OpenComponent<MudText>(248);
					builder.AddComponentParameter(249, nameof(MudText.Style), "height:20px; color:#FF5252;");
					builder.AddAttribute(250, nameof(MudText.ChildContent), (RenderFragment)(builder =>
					{
						builder.AddMarkupContent(251, "Файл не найден: ");
						builder.AddContent(252, exeParam.NotFoundFilePath);
					}));
					builder.CloseComponent();
				}
				else if (selData?.Package?.Item?.IsArchive == true)
				{
					// Reached when the file was found (or the job is locked) and the chosen item
					// is flagged as an archive. It warns that the file is not executable.
					builder.OpenComponent<MudText>(253);
					builder.AddComponentParameter(254, nameof(MudText.Style), "height:20px; color:#FF5252;");
					builder.AddAttribute(255, nameof(MudText.ChildContent), (RenderFragment)(builder => builder.AddContent(256, $"{Lang.FileIsNotExecutable} ")));
					builder.CloseComponent();
				}
				// The arguments field is rendered in every case, including when no file is
				// selected.
				builder.OpenComponent<MudTextField<string>>(257);
				builder.AddComponentParameter(258, nameof(MudTextField<string>.Margin), Margin.Dense);
				builder.AddComponentParameter(259, nameof(MudTextField<string>.Value), exeParam.ExeArguments);
				builder.AddComponentParameter(260, nameof(MudTextField<string>.ValueChanged), EventCallback.Factory.Create<string>(this, (e) =>
				{
					exeParam.ExeArguments = e;
					Refresh();
				}));
				builder.AddComponentParameter(261, nameof(MudTextField<string>.Adornment), Adornment.Start);
				builder.AddComponentParameter(262, nameof(MudTextField<string>.Label), "Аргументы командной строки");
				builder.AddComponentParameter(263, nameof(MudTextField<string>.Variant), Variant.Text);
				builder.AddComponentParameter(264, nameof(MudTextField<string>.Disabled), job.Locked);
				builder.AddComponentParameter(265, nameof(MudTextField<string>.Placeholder), "Не забудьте указать аргументы командной строки");
				builder.CloseComponent();
			};
		}

		/// <summary>
		/// Инсталлируемый продукт
		/// </summary>
		private RenderFragment CreateReconfigureProduct(WinReconfigureProductParameter wrParam)
		{
			// Same deferred-render pattern as CreateFile, with its own sequence range starting at
			// 269.
			return builder =>
			{
				builder.OpenComponent<MudAutocomplete<StorageItem>>(269);
				// Same placeholder rule as the executable picker, with the prompt "select a
				// product from the list".
				builder.AddComponentParameter(270, nameof(MudAutocomplete<StorageItem>.Placeholder), ConsoleUtils.GetPlaceholder(job.Locked, "Выберите продукт из списка", wrParam.Description.NoEmpty(wrParam.NotFoundFilePath)));
				builder.AddComponentParameter(271, nameof(MudAutocomplete<StorageItem>.Label), "Изменяемый продукт");
				builder.AddComponentParameter(272, nameof(MudAutocomplete<StorageItem>.Variant), Variant.Outlined);
				builder.AddComponentParameter(273, nameof(MudAutocomplete<StorageItem>.Clearable), !job.Locked);
				builder.AddComponentParameter(274, nameof(MudAutocomplete<StorageItem>.MaxItems), selData.MaxAutocompleteItems);
				// Unlike the other two pickers, this one gets a thick grey rounded border to set
				// it apart.
				builder.AddComponentParameter(275, nameof(MudAutocomplete<StorageItem>.Style), "border: 5px #c4c4c4 solid;padding: 0.938rem;border-radius: 0.625rem;");
				builder.AddComponentParameter(276, nameof(MudAutocomplete<StorageItem>.OnAdornmentClick), EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchItemClickAsync));
				builder.AddComponentParameter(277, nameof(MudAutocomplete<StorageItem>.Value), selData.Package.Item);
				// The method group is passed without the two extra arguments used in CreateFile.
				// No OnClearButtonClick is set here, so clearing is left to MudAutocomplete's
				// default behaviour.
				builder.AddComponentParameter(278, nameof(MudAutocomplete<StorageItem>.ValueChanged), EventCallback.Factory.Create<StorageItem>(this, OnSelectProduct));
				// Candidates come from SearchInstalledProducts, shared with the uninstall picker,
				// rather than from SearchExe.
				builder.AddComponentParameter(279, nameof(MudAutocomplete<StorageItem>.SearchFunc), SearchInstalledProducts);
				// Items for which ReconfigDisabled returns true are listed but cannot be picked.
				// The uninstall picker uses UninstallDisabled for its own rule.
				builder.AddComponentParameter(280, nameof(MudAutocomplete<StorageItem>.ItemDisabledFunc), ReconfigDisabled);
				builder.AddComponentParameter(281, nameof(MudAutocomplete<StorageItem>.Margin), Margin.Dense);
				builder.AddComponentParameter(282, nameof(MudAutocomplete<StorageItem>.Dense), true);
				builder.AddComponentParameter(283, nameof(MudAutocomplete<StorageItem>.ToStringFunc), (StorageItem i) => i?.SourcePath ?? i?.File.Path ?? "");
				builder.AddComponentParameter(284, nameof(MudAutocomplete<StorageItem>.Disabled), job.Locked);
				builder.AddAttribute(285, nameof(MudAutocomplete<StorageItem>.BeforeItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(92, @"
						<div class='mud-list-item-icon mud-list-item' style='padding-left:0px'>
							<div class='mud-list-item-content'>
								<div class='mud-list-item-text mud-list-item-text-primary mud-typography mud-typography-body2'>
									<div class='row align-items-center' style='margin-left:-1px'>
										<div class='col-5'><b>Наименование</b></div>
										<div class='col-4'><b>Версия</b></div>
										<div class='col-2'><b>Компонент</b></div>
										<div class='col-2'><b>Размер</b></div>
									</div>
								</div>
							</div>
						</div>");
				}));
				builder.AddAttribute(292, nameof(MudAutocomplete<StorageItem>.ItemTemplate), (RenderFragment<StorageItem>)(i => builder =>
				{
					builder.AddMarkupContent(95, @"
					<MudList Class=""mud-selectable"">
						<MudListItem>
							<MudText>
								<div class=""row align-items-center"">
									<div class=""col-5"">");
					builder.AddContent(96, i.Name);
					builder.AddMarkupContent(97, "</div>\r\n<div class=\"col-4\">");
					builder.AddContent(98, i.Version);
					builder.AddMarkupContent(99, "</div>\r\n<div class=\"col-2\">");
					builder.AddContent(100, i.Modification);
					builder.AddMarkupContent(101, "</div>\r\n<div class=\"col-2\"> ");
					builder.AddContent(102, ConsoleUtils.GetFileSize(i.Length));
					builder.AddMarkupContent(103, " </div>\r\n</div>\r\n\t\t\t\t\t\t\t</MudText>\r\n\t\t\t\t\t\t</MudListItem>\r\n\t\t\t\t\t</MudList>\r\n\t\t\t\t");
				}));
				builder.AddAttribute(314, nameof(MudAutocomplete<StorageItem>.NoItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(116, @"
						<div class='mud-select-item-text' Style='overflow: hidden; direction: rtl; text-overflow: ending;'>
							<div class='row align-items-center'  style='margin-left:-1px'>
								<div class='col-5 '>
									<MudText Class='pa-2 d-flex justify-center'>Ничего не найдено</MudText>
								</div>
								<div class='col-2'></div>
							</div>
						</div>");
				}));
				builder.AddAttribute(330, nameof(MudAutocomplete<StorageItem>.MoreItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(124, @"
						<div  class='mud-select-item-text' Style='overflow: hidden; direction: rtl; text-overflow: ending;'>
							<div class=""row align-items-center""  style='margin-left:-1px'>
								<div class=""col-5"">
									<MudText Class=""pa-2 d-flex justify-center"" Style=""padding-top:10px;"">Для уточнения результатов поиска, введите минимум 2 символа</MudText>
								</div>
								<div class=""col-2""></div>
							</div>
						</div>");
				}));
				builder.AddComponentReferenceCapture(337, obj => autocompleteTask = (MudAutocomplete<StorageItem>?)obj);
				builder.CloseComponent();

				// Shown only for an unlocked job. It names the product that could not be found,
				// taken from NotFoundFilePath.
				if (wrParam.NotFound && !job.Locked)
				{
					builder.OpenComponent<MudText>(338);
					builder.AddComponentParameter(339, nameof(MudText.Style), "height:20px; color:#FF5252;");
					builder.AddAttribute(340, nameof(MudText.ChildContent), (RenderFragment)(builder =>
					{
						builder.AddMarkupContent(341, "\r\n\t\t\t\t\t\t\t\t\t\t\t\tПродукт не найден: ");
						builder.AddContent(342, wrParam.NotFoundFilePath);
					}));
					builder.CloseComponent();
				}
				else if (selData?.Package?.Item?.IsArchive == true)
				{
					// An archived selection gets Lang.ProductNotFoundOrArchived instead of the
					// executable picker's "not executable" text.
					builder.OpenComponent<MudText>(343);
					builder.AddComponentParameter(344, nameof(MudText.Style), "height:20px; color:#FF5252;");
					builder.AddAttribute(345, nameof(MudText.ChildContent), (RenderFragment)(builder => builder.AddContent(346, $"{Lang.ProductNotFoundOrArchived} ")));
					builder.CloseComponent();
				}
				// The script editor is rendered only once an item is chosen, so clearing the
				// selection also removes it on the next render.
				if (selData?.Package.Item is not null)
				{
					// The MudPaper is opened and closed with no child content, so it renders only
					// an empty bordered box before the scripts editor.
					builder.OpenComponent<MudPaper>(347);
					builder.AddComponentParameter(348, nameof(MudPaper.Class), "border-solid border-1 mud-border");
					builder.AddComponentParameter(349, nameof(MudPaper.Style), "border-color:#9E9E9E; height:fit-content; ");
					builder.AddComponentParameter(350, nameof(MudPaper.Elevation), 0);
					builder.CloseComponent();

					// WindowsScripts receives the shared selData and this step's parameter object.
					// ScriptReadOnly follows job.Locked, and changes are reported back through
					// OnScriptUpdated.
					builder.OpenComponent<WindowsScripts>(357);
					builder.AddComponentParameter(358, nameof(WindowsScripts.scriptLabel), "Изменение состава");
					builder.AddComponentParameter(359, nameof(WindowsScripts.selData), selData);
					builder.AddComponentParameter(360, nameof(WindowsScripts.winParam), (WinCommandParameter)wrParam);
					builder.AddComponentParameter(361, nameof(WindowsScripts.ScriptReadOnly), (bool?)job.Locked);
					builder.AddComponentParameter(362, nameof(WindowsScripts.RepoVisible), (bool?)true);
					builder.AddComponentParameter(363, nameof(WindowsScripts.OnParameterChanged), EventCallback.Factory.Create(this, OnScriptUpdated));
					builder.CloseComponent();
				}
			};
		}

		/// <summary>
		/// Удаляемый продукт
		/// </summary>
		private RenderFragment CreateUninstallProduct(WinUninstallProductParameter uninstParam)
		{
			// Same deferred-render pattern, sequence range from 367. This form has no arguments
			// field and no archive warning.
			return builder =>
			{
				builder.OpenComponent<MudAutocomplete<StorageItem>>(367);
				// Unlike the other two pickers, the locked-state placeholder uses Description
				// alone, with no not-found fallback.
				builder.AddComponentParameter(368, nameof(MudAutocomplete<StorageItem>.Placeholder), ConsoleUtils.GetPlaceholder(job.Locked, "Выберите продукт из списка", uninstParam.Description));
				builder.AddComponentParameter(369, nameof(MudAutocomplete<StorageItem>.Label), "Удаляемый продукт");
				builder.AddComponentParameter(370, nameof(MudAutocomplete<StorageItem>.Variant), Variant.Outlined);
				builder.AddComponentParameter(371, nameof(MudAutocomplete<StorageItem>.Clearable), !job.Locked);
				builder.AddComponentParameter(372, nameof(MudAutocomplete<StorageItem>.MaxItems), selData.MaxAutocompleteItems);
				builder.AddComponentParameter(373, nameof(MudAutocomplete<StorageItem>.OnAdornmentClick), EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchItemClickAsync));
				builder.AddComponentParameter(374, nameof(MudAutocomplete<StorageItem>.Value), selData?.Package.Item);
				builder.AddComponentParameter(375, nameof(MudAutocomplete<StorageItem>.ValueChanged), EventCallback.Factory.Create<StorageItem>(this, OnSelectProduct));
				// The handler awaits OnResetClick before calling Refresh, so the re-render sees
				// whatever the reset changed.
				builder.AddComponentParameter(376, nameof(MudAutocomplete<StorageItem>.OnClearButtonClick), EventCallback.Factory.Create<MouseEventArgs>(this, async (e) =>
				{
					await OnResetClick(e);
					Refresh();
				}));
				builder.AddComponentParameter(377, nameof(MudAutocomplete<StorageItem>.SearchFunc), SearchInstalledProducts);
				builder.AddComponentParameter(378, nameof(MudAutocomplete<StorageItem>.ItemDisabledFunc), UninstallDisabled);
				builder.AddComponentParameter(379, nameof(MudAutocomplete<StorageItem>.Margin), Margin.Dense);
				builder.AddComponentParameter(380, nameof(MudAutocomplete<StorageItem>.Dense), true);
				builder.AddComponentParameter(381, nameof(MudAutocomplete<StorageItem>.ToStringFunc), (StorageItem i) => i?.SourcePath ?? i?.File.Path ?? "");
				builder.AddComponentParameter(382, nameof(MudAutocomplete<StorageItem>.Disabled), job.Locked);
				// The row template is added before BeforeItemsTemplate here. Attribute order does
				// not matter to the component, and the inner numbers 20 to 28 are local to this
				// template's own builder.
				builder.AddAttribute(383, nameof(MudAutocomplete<StorageItem>.ItemTemplate), (RenderFragment<StorageItem>)(i => builder =>
				{
					builder.AddMarkupContent(20, @"
					        <MudList Class=""mud-selectable"">
						        <MudListItem>
							        <MudText>
								        <div class=""row align-items-center"">
									        <div class=""col-5"">");
					builder.AddContent(21, i.Name);
					builder.AddMarkupContent(22, "</div>\r\n<div class=\"col-4\">");
					builder.AddContent(23, i.Version);
					builder.AddMarkupContent(24, "</div>\r\n<div class=\"col-2\">");
					builder.AddContent(25, i.Modification);
					builder.AddMarkupContent(26, "</div>\r\n<div class=\"col-2\">");
					builder.AddContent(27, ConsoleUtils.GetFileSize(i.Length));
					builder.AddMarkupContent(28, "</div>\r\n</div>\r\n\t\t\t\t\t\t\t</MudText>\r\n\t\t\t\t\t\t</MudListItem>\r\n\t\t\t\t\t</MudList>\r\n\t\t\t\t");
				}));
				builder.AddAttribute(404, nameof(MudAutocomplete<StorageItem>.BeforeItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(32, @"
						<div class='mud-list-item-icon mud-list-item' style='padding-left:0px'>
							<div class='mud-list-item-content'>
								<div class='mud-list-item-text mud-list-item-text-primary mud-typography mud-typography-body2'>
									<div class='row align-items-center' style='margin-left:-1px'>
										<div class='col-5'><b>Наименование</b></div>
										<div class='col-4'><b>Версия</b></div>
										<div class='col-2'><b>Компонент</b></div>
										<div class='col-2'><b>Размер</b></div>
									</div>
								</div>
							</div>
						</div>");
				}));
				builder.AddAttribute(411, nameof(MudAutocomplete<StorageItem>.NoItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(46, @"
						<div class='mud-select-item-text' Style='overflow: hidden; direction: rtl; text-overflow: ending;'>
							<div class='row align-items-center'  style='margin-left:-1px'>
								<div class='col-5 '>
									<MudText Class='pa-2 d-flex justify-center'>Ничего не найдено</MudText>
								</div>
								<div class='col-2'></div>
							</div>
						</div>");
				}));
				builder.AddAttribute(429, nameof(MudAutocomplete<StorageItem>.MoreItemsTemplate), (RenderFragment)(builder =>
				{
					builder.AddMarkupContent(54, @"
						<div class='mud-select-item-text' Style='overflow: hidden; direction: rtl; text-overflow: ending;'>
							<div class=""row align-items-center""  style='margin-left:-1px'>
								<div class=""col-5"">
									<MudText Class=""pa-2 d-flex justify-center"" Style=""padding-top:10px;"">Для уточнения результатов поиска, введите минимум 2 символа</MudText>
								</div>
								<div class=""col-2""></div>
							</div>
						</div>");
				}));
				builder.AddComponentReferenceCapture(436, obj => autocompleteTask = (MudAutocomplete<StorageItem>?)obj);
				builder.CloseComponent();

				// Unlike the other forms, the missing product is named by uninstParam.Description
				// rather than NotFoundFilePath. Because this is a plain if, not an if/else chain,
				// it does not suppress the block below.
				if (uninstParam.NotFound && !job.Locked)
				{
					builder.OpenComponent<MudText>(437);
					builder.AddComponentParameter(438, nameof(MudText.Style), "height:20px; color:#FF5252;");
					builder.AddAttribute(439, nameof(MudText.ChildContent), (RenderFragment)(builder =>
					{
						builder.AddMarkupContent(440, "\r\n\t\t\t\t\t\t\t\t\t\t\t\tПродукт не найден в списке установленного ПО: ");
						builder.AddContent(441, uninstParam.Description);
					}));
					builder.CloseComponent();
				}
				// When an item is selected the uninstall script editor appears labelled
				// "Удаление", read-only for a locked job.
				if (selData?.Package?.Item != null)
				{
					builder.OpenComponent<WindowsScripts>(442);
					builder.AddComponentParameter(443, nameof(WindowsScripts.scriptLabel), "Удаление");
					builder.AddComponentParameter(444, nameof(WindowsScripts.selData), selData);
					builder.AddComponentParameter(445, nameof(WindowsScripts.winParam), (WinCommandParameter)uninstParam);
					builder.AddComponentParameter(446, nameof(WindowsScripts.ScriptReadOnly), (bool?)job.Locked);
					builder.AddComponentParameter(447, nameof(WindowsScripts.RepoVisible), (bool?)true);
					builder.AddComponentParameter(448, nameof(WindowsScripts.OnParameterChanged), EventCallback.Factory.Create(this, OnScriptUpdated));
					// Only this form keeps a reference to its WindowsScripts instance in the
					// scripts field. It is set when the editor renders and stays unset while no
					// product is selected and the editor has not been rendered.
					builder.AddComponentReferenceCapture(449, obj => scripts = (WindowsScripts?)obj);
					builder.CloseComponent();
				}
			};
		}
	}
}
