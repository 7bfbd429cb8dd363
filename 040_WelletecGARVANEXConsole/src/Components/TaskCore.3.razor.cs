/*
 * Renders the parameter editors for one job into a render tree, choosing them by
 * job.ConsoleCommandType and filling them from the matching job.Parameter subtype. The editors
 * read and write shared component state: job, selData and scenarios. They also store child
 * component references in fields such as autocompleteInstall, windowsScript, msiexecUninstall and
 * hotfixSelect, so other TaskCore members can reach those children after rendering. User changes
 * flow either into the parameter objects directly or through handlers such as
 * OnAutocompleteInstallValueChanged, OnScriptUpdated and the Build helper methods. The job's
 * Locked flag runs through every branch and disables, clears away or makes read-only the inputs
 * that read it.
 */
using System.Collections.Generic;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components;


/// <summary>
/// основной блок задания
/// </summary>
public partial class TaskCore : ComponentPlus
{
	/// <summary>
	/// Emits one parameter block chosen by an if/else-if chain on job.ConsoleCommandType; command
	/// types absent from the chain render nothing. Each branch also pattern-matches job.Parameter,
	/// so a job whose parameter object does not match its command type renders nothing for that
	/// branch. job is read without a null check on the very first test, so it must be set before
	/// rendering. Several branches read selData.Package or selData.CopyFileArea without a null
	/// check, so selData must be set as well.
	/// </summary>
	void BuildCommandParameters(RenderTreeBuilder __builder7)
	{
		// Блок продукт и сборка для winstall
		if (job.ConsoleCommandType == ConsoleCommandType.WinInstallProduct 
			|| job.ConsoleCommandType == ConsoleCommandType.HotFixInstall
			|| job.ConsoleCommandType == ConsoleCommandType.WinReinstallProduct
			|| job.ConsoleCommandType == ConsoleCommandType.NonStandardBinary)
		{
			// This repository selector is a separate if, not part of the chain below, so for these
			// four types it renders first and the type-specific block follows it. For example, a
			// HotFixInstall job shows WinRepoSelect and then InstPatchSelect, and a
			// NonStandardBinary job shows it above the run-exe editor. The integer arguments
			// throughout are Blazor sequence numbers, which the renderer uses to match frames
			// between renders.
			__builder7.OpenComponent<WinRepoSelect>(26);
			__builder7.AddComponentParameter(27, "selData", selData.Package);
			// The selector is read-only whenever the job is locked; the flag is boxed as bool?
			// because the parameter is passed as object.
			__builder7.AddComponentParameter(28, "RepoReadOnly", (object)(bool?)(job == null || job.Locked));
			// Blazor calls this reference callback when the child component is rendered. Until the
			// first render that reaches this branch, winRepoSelect stays unassigned, so code
			// elsewhere must not rely on it before then.
			__builder7.AddComponentReferenceCapture(29, (object __value) =>
			{
				winRepoSelect = (WinRepoSelect?)__value;
			});
			__builder7.CloseComponent();
		}

		// В задании winstall-install, заполняем список наименований инсталляционных пакетов в репозитории
		if (job.ConsoleCommandType == ConsoleCommandType.WinInstallProduct)
		{
			// Only a WinInstallProductParameter gets the install editors; any other parameter
			// object leaves this branch empty, apart from the selector above.
			if (job.Parameter is WinInstallProductParameter winstParam)
			{
				// Package picker: the user types a filter, SearchMsi supplies matching StorageItem
				// entries, and the chosen item goes to OnAutocompleteInstallValueChanged instead
				// of being written here. That handler therefore owns the update of
				// selData.Package.
				__builder7.OpenComponent<MudAutocomplete<StorageItem>>(30);
				// GetPlaceholder receives the lock state, the prompt asking the user to pick a
				// product, and StringExtensions.NoEmpty applied to the parameter's Description and
				// NotFoundFilePath. The placeholder text therefore depends on what the saved
				// parameter holds when no item is selected.
				__builder7.AddComponentParameter(31, "Placeholder", (object)ConsoleUtils.GetPlaceholder((bool?)job.Locked, "Выберите продукт из списка", StringExtensions.NoEmpty(winstParam.Description, winstParam.NotFoundFilePath), ""));
				__builder7.AddComponentParameter(32, "Label", (object)"Пакет установки");
				__builder7.AddComponentParameter(33, "Variant", Variant.Outlined);
				// The clear button appears only on unlocked jobs, and the Disabled parameter below
				// turns the whole control off when locked, so a locked job's package cannot be
				// changed here.
				__builder7.AddComponentParameter(34, "Clearable", (object)(!job.Locked));
				__builder7.AddComponentParameter(35, "spellcheck", "false");
				// MudBlazor caps the dropdown at MaxItems and shows MoreItemsTemplate when the
				// search returned more items than that, which asks the user to narrow the filter.
				__builder7.AddComponentParameter(36, "MaxItems", selData.MaxAutocompleteItems);
				__builder7.AddComponentParameter(37, "Style", "border: 5px #c4c4c4 solid;padding: 0.938rem;border-radius: 0.625rem;");
				// The adornment button opens a file dialog through OpenInstallFileDialog, as an
				// alternative to typing a search.
				__builder7.AddComponentParameter(38, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OpenInstallFileDialog)));
				// The shown value is read from selData.Package?.Item on every render, so the field
				// follows whatever the handlers store there and is empty when there is no package.
				__builder7.AddComponentParameter(39, "Value", selData.Package?.Item);
				__builder7.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<StorageItem>(this, new Func<StorageItem, Task>(OnAutocompleteInstallValueChanged)));
				// The clear button calls the same handler with null, so clearing and choosing
				// share one path; OnAutocompleteInstallValueChanged must therefore accept null.
				__builder7.AddComponentParameter(41, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnAutocompleteInstallValueChanged(null))));
				// The autocomplete calls SearchMsi with the current input text and a cancellation
				// token it can cancel when a newer search starts.
				__builder7.AddComponentParameter(42, "SearchFunc", (Func<string, CancellationToken, Task<IEnumerable<StorageItem>>>)SearchMsi);
				__builder7.AddComponentParameter(43, "Margin", Margin.Dense);
				__builder7.AddComponentParameter(44, "Dense", (object)true);
				// ToStringFunc produces the plain text shown in the input once an item is chosen.
				// The ItemTemplate below renders each dropdown row from the same item as rich
				// markup instead.
				__builder7.AddComponentParameter(45, "ToStringFunc", (Func<StorageItem, string?>)((StorageItem item) => ConsoleUtils.ConvertAutocompleteInstallFileToString(item)));
				__builder7.AddComponentParameter(46, "Disabled", (object)job.Locked);
				// A header row of chips labels the parts of each dropdown row as product, build
				// and file. AllClosable is false so the labels cannot be dismissed.
				__builder7.AddAttribute(47, "BeforeItemsTemplate", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<MudListSubheader>(48);
					__builder8.AddAttribute(49, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
					{
						__builder9.OpenComponent<MudChipSet<string>>(50);
						__builder9.AddComponentParameter(51, "AllClosable", (object)false);
						__builder9.AddAttribute(52, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
						{
							_.AddMarkupContent(53, "\r\n                                                        ");
							_.OpenComponent<MudChip<string>>(54);
							_.AddComponentParameter(56, "Color", Color.Dark); _.AddComponentParameter(57, "Variant", Variant.Outlined); _.AddComponentParameter(58, "Class", "test-chip"); _.AddComponentParameter(59, "Text", "Продукт");
							_.CloseComponent();
							_.AddMarkupContent(60, "\r\n                                                        ");
							_.OpenComponent<MudChip<string>>(61);
							_.AddComponentParameter(63, "Color", Color.Dark);
							_.AddComponentParameter(64, "Variant", Variant.Outlined); _.AddComponentParameter(65, "Text", "Сборка");
							_.CloseComponent();
							_.AddMarkupContent(66, "\r\n                                                        ");
							_.OpenComponent<MudChip<string>>(67);
							_.AddComponentParameter(68, "Text", "Файл");
							_.CloseComponent();
							_.AddMarkupContent(69, "\r\n                                                    ");
						});
						__builder9.CloseComponent();
					});
					__builder8.CloseComponent();
				});
				// Each suggestion is wrapped in a MudListItem whose Value is the StorageItem
				// itself. Its visible content is the markup from
				// ConvertAutocompleteInstallFileToRichText, rendered by MudMarkup.
				__builder7.AddAttribute(54, "ItemTemplate", (RenderFragment<StorageItem>)delegate (StorageItem item)
				{
					return (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.OpenComponent<MudListItem<StorageItem>>(71);
						_.AddAttribute(72, "Value", (object)item);
						_.AddAttribute(73, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
						{
							__builder10.OpenComponent<MudMarkup>(74);
							__builder10.AddComponentParameter(75, "Value", (object)ConsoleUtils.ConvertAutocompleteInstallFileToRichText(item));
							__builder10.CloseComponent();
						});
						_.CloseComponent();
					};
				});
				// Shown when SearchMsi returns no items; the text says no installation packages
				// were found.
				__builder7.AddAttribute(66, "NoItemsTemplate", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<MudText>(77);
					__builder8.AddComponentParameter(78, "Typo", Typo.caption);
					__builder8.AddAttribute(79, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(80, "\r\n                                                        ");
						_.OpenElement(81, "em");
						_.AddMarkupContent(82, "Инсталляционные пакеты не найдены");
						_.CloseElement();
						_.AddMarkupContent(83, "\r\n                                                    ");
					});
					__builder8.CloseComponent();
				});
				// Shown when the results exceed MaxItems; the text asks the user to refine the
				// filter.
				__builder7.AddAttribute(72, "MoreItemsTemplate", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<MudText>(85);
					__builder8.AddComponentParameter(86, "Typo", Typo.caption);
					__builder8.AddAttribute(87, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(88, "\r\n                                                        ");
						_.OpenElement(89, "em");
						_.AddMarkupContent(90, "Уточните фильтр");
						_.CloseElement();
						_.AddMarkupContent(91, "\r\n                                                    ");
					});
					__builder8.CloseComponent();
				});
				// autocompleteInstall is also assigned by the reinstall branch, so it points at
				// whichever package picker the current command type renders.
				__builder7.AddComponentReferenceCapture(79, (object __value) =>
				{
					autocompleteInstall = (MudAutocomplete<StorageItem?>?)__value;
				});
				__builder7.CloseComponent();

				// В задании winstall-install, выводим warning при отсутствии сборки
				if (winstParam.NotFound && !job.Locked)
				{
					__builder7.OpenComponent<MudText>(80);
					__builder7.AddComponentParameter(81, "Class", "mt-n3");
					__builder7.AddComponentParameter(82, "Style", "height:1.25rem;color:#FF5252;");
					__builder7.AddAttribute(83, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(97, "\r\n                                ");
						_.AddMarkupContent(98, "⚠️&nbsp;<b>ВНИМАНИЕ</b>: Установочный пакет отсутствует в репозитории!");
						_.AddMarkupContent(99, "\r\n                                ");
						_.OpenElement(100, "br");
						_.CloseElement();
						_.AddMarkupContent(101, "\r\n                            ");
					});
					__builder7.CloseComponent();
				}
				else if (selData?.Package?.Item?.IsArchive == true)
				{
					// Reached when the package is not reported missing, or the job is locked, and
					// the selected item has IsArchive set. The text warns about the package
					// version relative to the latest one in the repository.
					__builder7.OpenComponent<MudText>(86);
					__builder7.AddComponentParameter(87, "Class", "mt-n3");
					__builder7.AddComponentParameter(88, "Style", "height:1.25rem;color:#FF5252;");
					__builder7.AddAttribute(89, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(106, "\r\n                                ");
						_.AddMarkupContent(107, "⚠️&nbsp;<b>ВНИМАНИЕ</b>: Версия установочного пакета старше последней версии в репозитории!");
						_.AddMarkupContent(108, "\r\n\r\n                            ");
					});
					__builder7.CloseComponent();
				}
				// The scenario and transform select lists the entries of scenarios and keeps its
				// value in selData.Scenario. Unlike the package picker, it writes the selection in
				// its own handlers rather than through a shared method.
				__builder7.OpenComponent<MudSelect<StorageItem?>>(91);
				// The placeholder is built from NotFoundFilePath2, where the package picker uses
				// its description and NotFoundFilePath.
				__builder7.AddComponentParameter(92, "Placeholder", (object)ConsoleUtils.GetPlaceholder((bool?)job.Locked, "Выберите компонент из списка", winstParam.NotFoundFilePath2, ""));
				__builder7.AddComponentParameter(93, "Label", (object)"Сценарии и трансформы");
				__builder7.AddComponentParameter(94, "Variant", Variant.Outlined); __builder7.AddComponentParameter(95, "Clearable", (object)(!job.Locked)); __builder7.AddComponentParameter(96, "Margin", Margin.Dense); __builder7.AddComponentParameter(97, "Dense", (object)true); __builder7.AddComponentParameter(98, "Value", selData?.Scenario); __builder7.AddComponentParameter(99, "ValueChanged", EventCallback.Factory.Create<StorageItem?>(this, (Action<StorageItem?>)((StorageItem? item) =>
				{
					// A selection is written straight into selData.Scenario; the null check skips
					// the write when selData is unset rather than throwing.
					if (selData is not null)
						selData.Scenario = item;
				}))); __builder7.AddComponentParameter(100, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Action)delegate
				{
					// Clearing sets the scenario to null, behind the same null guard.
					if (selData is not null)
						selData.Scenario = null;
				})); __builder7.AddComponentParameter(101, "Disabled", (object)job.Locked); __builder7.AddAttribute(102, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					// Null entries in scenarios are skipped, so the list may hold nulls without
					// producing empty options.
					foreach (var item in scenarios)
					{
						if (item != null)
						{
							__builder8.OpenComponent<MudSelectItem<StorageItem?>>(103);
							__builder8.AddComponentParameter(104, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
							{
								_.AddContent(105, item.Name);
							});
							// Each option's label is item.Name and its Value is the StorageItem
							// itself, which is what lands in selData.Scenario.
							__builder8.AddComponentParameter(106, "Value", (object)item);
							__builder8.CloseComponent();
						}
					}
				});
				__builder7.CloseComponent();
				// В задании winstall-install, выводим warning для сценария при отсутствии 
				if (winstParam.ScenarioNotFound && !job.Locked)
				{
					__builder7.OpenComponent<MudText>(107);
					__builder7.AddComponentParameter(108, "Style", "height:20px; color:#FF5252;");
					__builder7.AddAttribute(109, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(135, "\r\n                                ");
						_.AddMarkupContent(136, "⚠️&nbsp;<b>ВНИМАНИЕ</b>: Файл сценария установки WinST отсутствует в репозитории!");
						_.AddMarkupContent(137, "\r\n                                ");
						_.OpenElement(138, "br");
						_.CloseElement();
						_.AddMarkupContent(139, "\r\n                            ");
					});
					__builder7.CloseComponent();
				}
				else if (selData?.Scenario?.IsArchive == true)
				{
					// Shown when the scenario is not reported missing, or the job is locked, and
					// selData.Scenario is archived.
					__builder7.OpenComponent<MudText>(112);
					__builder7.AddComponentParameter(113, "Style", "height:20px; color:#FF5252;");
					__builder7.AddAttribute(114, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(143, "\r\n                                ");
						_.AddMarkupContent(144, "⚠️&nbsp;<b>ВНИМАНИЕ</b>: Версия файла сценария установки WinST старше последней версии в репозитории!");
						_.AddMarkupContent(145, "\r\n                            ");
					});
					__builder7.CloseComponent();
				}
				// The script editor appears only after a package item is chosen, so clearing the
				// package removes the editor from the page on the next render.
				if (selData?.Package?.Item is not null)
				{
					// WindowsScripts receives the whole selData and the install parameter as its
					// WinCommandParameter base. Its repository picker is hidden, because the
					// package is chosen above, and script edits are reported through
					// OnScriptUpdated.
					__builder7.OpenComponent<WindowsScripts>(116);
					__builder7.AddComponentParameter(117, "scriptLabel", "Установка");
					__builder7.AddComponentParameter(118, "selData", selData);
					__builder7.AddComponentParameter(119, "winParam", (WinCommandParameter)winstParam);
					__builder7.AddComponentParameter(120, "ScriptReadOnly", (object)(bool?)job.Locked);
					__builder7.AddComponentParameter(121, "RepoVisible", (object)(bool?)false);
					// Creating the EventCallback with this as receiver makes Blazor re-render this
					// component after the handler runs, so changes made in OnScriptUpdated appear
					// without an explicit refresh.
					__builder7.AddComponentParameter(122, "OnParameterChanged", EventCallback.Factory.Create(this, new Action(OnScriptUpdated)));
					__builder7.AddComponentReferenceCapture(123, (object __value) =>
					{
						// windowsScript is shared by every branch that renders a script editor.
						// Only one branch runs per render, so it refers to the editor of the
						// current command type.
						windowsScript = (IWindowsScripts?)__value;
					});
					__builder7.CloseComponent();
				}
			}
		}
		// В задании winstall-reinstall заполняем список наименований инсталляционных пакетов в репозитории
		else if (job.ConsoleCommandType == ConsoleCommandType.WinReinstallProduct)
		{
			// The reinstall editor repeats the install one with three differences: it has no
			// scenario select, its chip header has no file column, and its script editor is
			// labelled for recovery rather than installation.
			if (job.Parameter is WinReinstallProductParameter wreinstParam)
			{
				// Same package picker as the install branch, wired to the same SearchMsi,
				// OpenInstallFileDialog and OnAutocompleteInstallValueChanged, so a selection
				// updates selData.Package the same way for both command types.
				__builder7.OpenComponent<MudAutocomplete<StorageItem>>(124);
				__builder7.AddComponentParameter(125, "Placeholder", (object)ConsoleUtils.GetPlaceholder((bool?)job.Locked, "Выберите продукт из списка", StringExtensions.NoEmpty(wreinstParam.Description, wreinstParam.NotFoundFilePath), ""));
				__builder7.AddComponentParameter(126, "Label", (object)"Пакет установки");
				__builder7.AddComponentParameter(127, "Variant", Variant.Outlined);
				__builder7.AddComponentParameter(128, "Clearable", (object)(!job.Locked));
				__builder7.AddComponentParameter(129, "MaxItems", selData.MaxAutocompleteItems);
				__builder7.AddComponentParameter(130, "Style", "border: 5px #c4c4c4 solid;padding: 0.938rem;border-radius: 0.625rem;");
				__builder7.AddComponentParameter(131, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OpenInstallFileDialog)));
				__builder7.AddComponentParameter(132, "Value", selData.Package?.Item);
				__builder7.AddComponentParameter(133, "ValueChanged", EventCallback.Factory.Create<StorageItem>(this, new Func<StorageItem, Task>(OnAutocompleteInstallValueChanged)));
				__builder7.AddComponentParameter(134, "SearchFunc", (Func<string, CancellationToken, Task<IEnumerable<StorageItem>>>)SearchMsi);
				__builder7.AddComponentParameter(135, "Margin", Margin.Dense);
				__builder7.AddComponentParameter(136, "Dense", (object)true);
				// Clearing again passes null to the shared handler.
				__builder7.AddComponentParameter(137, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnAutocompleteInstallValueChanged(null))));
				__builder7.AddComponentParameter(138, "ToStringFunc", (Func<StorageItem, string?>)((StorageItem item) => ConsoleUtils.ConvertAutocompleteInstallFileToString(item)));
				__builder7.AddComponentParameter(139, "Disabled", (object)job.Locked);
				// Header chips here label only product and build.
				__builder7.AddAttribute(140, "BeforeItemsTemplate", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<MudListSubheader>(189);
					__builder8.AddAttribute(190, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
					{
						__builder9.OpenComponent<MudChipSet<string>>(191);
						__builder9.AddComponentParameter(192, "AllClosable", (object)false);
						__builder9.AddAttribute(193, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
						{
							_.AddMarkupContent(194, "\r\n                                                    ");
							_.OpenComponent<MudChip<string>>(195);
							_.AddComponentParameter(197, "Color", Color.Dark); _.AddComponentParameter(198, "Variant", Variant.Outlined); _.AddComponentParameter(199, "Text", "Продукт");
							_.CloseComponent();
							_.AddMarkupContent(200, "\r\n                                                    ");
							_.OpenComponent<MudChip<string>>(201);
							_.AddComponentParameter(203, "Color", Color.Dark);
							_.AddComponentParameter(204, "Variant", Variant.Outlined); _.AddComponentParameter(205, "Text", "Сборка");
							_.CloseComponent();
							_.AddMarkupContent(206, "\r\n                                        ");
						});
						__builder9.CloseComponent();
					});
					__builder8.CloseComponent();
				});
				__builder7.AddAttribute(147, "ItemTemplate", (RenderFragment<StorageItem>)delegate (StorageItem item)
				{
					return (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.OpenComponent<MudListItem<StorageItem>>(148);
						_.AddAttribute(149, "Value", (object)item);
						_.AddAttribute(150, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder10)
						{
							__builder10.OpenComponent<MudMarkup>(151);
							__builder10.AddComponentParameter(152, "Value", (object)ConsoleUtils.ConvertAutocompleteInstallFileToRichText(item));
							__builder10.CloseComponent();
						});
						_.CloseComponent();
					};
				});
				__builder7.AddAttribute(152, "NoItemsTemplate", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<MudText>(208);
					__builder8.AddComponentParameter(209, "Typo", Typo.caption);
					__builder8.AddAttribute(210, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(211, "\r\n                                                    ");
						_.OpenElement(212, "em");
						_.AddMarkupContent(213, "Инсталляционные пакеты не найдены");
						_.CloseElement();
						_.AddMarkupContent(214, "\r\n                                                ");
					});
					__builder8.CloseComponent();
				});
				__builder7.AddAttribute(165, "MoreItemsTemplate", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<MudText>(216);
					__builder8.AddComponentParameter(217, "Typo", Typo.caption);
					__builder8.AddAttribute(218, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(219, "\r\n                                                    ");
						_.OpenElement(220, "em");
						_.AddMarkupContent(221, "Уточните фильтр");
						_.CloseElement();
						_.AddMarkupContent(222, "\r\n                                                ");
					});
					__builder8.CloseComponent();
				});
				// Assigns the same autocompleteInstall field as the install branch.
				__builder7.AddComponentReferenceCapture(172, (object __value) =>
				{
					autocompleteInstall = (MudAutocomplete<StorageItem?>?)__value;
				});
				__builder7.CloseComponent();

				// В задании winstall-reinstall, выводим warning при отсутствии сборки
				if (wreinstParam.NotFound && !job.Locked)
				{
					__builder7.OpenComponent<MudText>(173);
					__builder7.AddComponentParameter(174, "Style", "height:20px; color:#FF5252;");
					__builder7.AddAttribute(175, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(227, "\r\n                                ");
						_.AddMarkupContent(228, "⚠️&nbsp;<b>ВНИМАНИЕ</b>: Установочный пакет отсутствует в репозитории!");
						_.AddMarkupContent(229, "\r\n                                ");
						_.OpenElement(230, "br");
						_.CloseElement();
						_.AddMarkupContent(231, "\r\n                            ");
					});
					__builder7.CloseComponent();
				}
				else if (selData?.Package?.Item?.IsArchive == true)
				{
					__builder7.OpenComponent<MudText>(178);
					__builder7.AddComponentParameter(179, "Style", "height:20px; color:#FF5252;");
					__builder7.AddAttribute(180, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(235, "\r\n                                ");
						_.AddMarkupContent(236, "⚠️&nbsp;<b>ВНИМАНИЕ</b>: Версия установочного пакета старше последней версии в репозитории!");
						_.AddMarkupContent(237, "\r\n\r\n                            ");
					});
					__builder7.CloseComponent();
				}
				// As in the install branch, the script editor waits for a chosen package item.
				if (selData?.Package?.Item is not null)
				{
					__builder7.OpenComponent<WindowsScripts>(182);
					__builder7.AddComponentParameter(183, "scriptLabel", "Восстановление");
					__builder7.AddComponentParameter(184, "selData", selData);
					__builder7.AddComponentParameter(185, "winParam", (WinCommandParameter)wreinstParam);
					__builder7.AddComponentParameter(186, "ScriptReadOnly", (object)(bool?)job.Locked);
					__builder7.AddComponentParameter(187, "RepoVisible", (object)(bool?)false);
					__builder7.AddComponentParameter(188, "OnParameterChanged", EventCallback.Factory.Create(this, new Action(OnScriptUpdated)));
					__builder7.AddComponentReferenceCapture(189, (object __value) =>
					{
						windowsScript = (IWindowsScripts?)__value;
					});
					__builder7.CloseComponent();
				}
			}
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.NonStandardScript)
		{
			// A non-standard script job edits its RunScriptParameter through the single-script
			// WindowsScript component, bound to selData.Package and read-only when the job is
			// locked.
			if (job.Parameter is RunScriptParameter scriptParam)
			{
				__builder7.OpenComponent<WindowsScript>(190);
				__builder7.AddComponentParameter(191, "selData", selData.Package);
				__builder7.AddComponentParameter(192, "componentDesc", "Скрипт как задание");
				__builder7.AddComponentParameter(193, "script", scriptParam);
				__builder7.AddComponentParameter(194, "OnParameterChanged", EventCallback.Factory.Create(this, new Action(OnScriptUpdated)));
				__builder7.AddComponentParameter(195, "scriptReadonly", (object)(bool?)job.Locked);
				// The reference is taken with as rather than a cast, so windowsScript becomes null
				// if the rendered component does not implement IWindowsScripts.
				__builder7.AddComponentReferenceCapture(196, (object __value) =>
				{
					windowsScript = __value as IWindowsScripts;
				});
				__builder7.CloseComponent();
			}
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.NonStandardBinary)
		{
			// The run-exe editor sits in a vertical MudStack and is built by BuildRunExeParameters
			// from the typed parameter. It appears below the repository selector rendered at the
			// top of this method.
			if (job.Parameter is WinRunExeParameter exeParam)
			{
				__builder7.OpenComponent<MudStack>(197);
				__builder7.AddComponentParameter(198, "Row", (object)false);
				__builder7.AddAttribute(199, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					BuildRunExeParameters(__builder8, exeParam);
				});
				__builder7.CloseComponent();
			}
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.WinReconfigureProduct)
		{
			// Reconfigure jobs edit the feature flags for wrParam.AppName through
			// SetupDefaultFeature. The label comes from StringExtensions.NoEmpty applied to the
			// description and AppName.
			if (job.Parameter is WinReconfigureProductParameter wrParam)
			{
				__builder7.OpenComponent<MudStack>(266);
				__builder7.AddComponentParameter(267, "Row", (object)false);
				__builder7.AddAttribute(268, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<SetupDefaultFeature>(370);
					__builder8.AddComponentParameter(371, "component", wrParam.AppName);
					__builder8.AddComponentParameter(372, "componentDesc", (object)StringExtensions.NoEmpty(wrParam.Description, wrParam.AppName));
					__builder8.AddComponentParameter(373, "Row", (object)false);
					__builder8.AddComponentParameter(374, "Assemble", (object)wrParam.Assemble);
					__builder8.AddComponentParameter(375, "AddLocal", (object)wrParam.AddLocal);
					__builder8.AddComponentParameter(376, "AddSource", (object)wrParam.AddSource);
					__builder8.AddComponentParameter(377, "Advertise", (object)wrParam.Advertise);
					__builder8.AddComponentParameter(378, "Absent", wrParam.Absent);
					__builder8.AddComponentParameter(379, "ReadOnly", (object)job.Locked);
					// SetupDefaultFeature reports each change as a (Checked, PropertyLetter) pair,
					// and the switch maps 'L' to AddLocal, 'S' to AddSource, 'V' to Advertise and
					// 'A' to Absent. Any other letter is ignored, so Assemble is only passed in
					// and never written by this handler. For example, (true, 'S') sets AddSource
					// to true and leaves the other flags unchanged; Checked may also be null.
					__builder8.AddComponentParameter(380, "OnParameterChanged", EventCallback.Factory.Create<(bool? Checked, char PropertyLetter)>(this, (Action<(bool? Checked, char PropertyLetter)>)(((bool? Checked, char PropertyLetter) value) =>
					{
						switch (value.PropertyLetter)
						{
							case 'L':
								wrParam.AddLocal = value.Checked;
								break;
							case 'S':
								wrParam.AddSource = value.Checked;
								break;
							case 'V':
								wrParam.Advertise = value.Checked;
								break;
							case 'A':
								wrParam.Absent = value.Checked;
								break;
						}
					})));
					__builder8.CloseComponent();
				});
				__builder7.CloseComponent();
			}
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.WinUninstallProduct)
		{
			// Uninstall jobs show a notice that the launch parameters are not used and will be
			// removed, followed by a parameter switch.
			if (job.Parameter is WinUninstallProductParameter uninstParam)
			{
				__builder7.OpenComponent<MudStack>(364);
				__builder7.AddComponentParameter(365, "Row", (object)false);
				__builder7.AddAttribute(366, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<MudText>(430);
					__builder8.AddComponentParameter(431, "Class", "mt-n3");
					__builder8.AddComponentParameter(432, "Style", $"color:{Colors.Red.Default};");
					__builder8.AddAttribute(433, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder _)
					{
						_.AddMarkupContent(434, "\r\n                    ");
						_.AddMarkupContent(435, "<b>ВНИМАНИЕ</b>: Параметры запуска win-uninstall не задействованы! В дальнейшем параметр запуска запросы будет удален!");
						_.AddMarkupContent(436, "\r\n                    ");
						_.OpenElement(437, "br");
						_.CloseElement();
						_.AddMarkupContent(438, "\r\n                ");
					});
					__builder8.CloseComponent();
					// The switch toggles between two values built by
					// GetWinUninstallProductParameter from the package's UninstallPrevious. One
					// value is built from an empty string, the other from APP_NAME='PRODUCTNAME'.
					__builder8.OpenComponent<MudTextSwitch<string?>>(439);
					__builder8.AddComponentParameter(440, "Label", (object)"Параметры");
					// The shown value is computed from uninstParam by GetMsiexecParameter.
					__builder8.AddComponentParameter(441, "Value", (object)ConsoleUtils.GetMsiexecParameter(uninstParam));
					__builder8.AddComponentParameter(442, "ValueChanged", EventCallback.Factory.Create<string?>(this, (Action<string?>)(value =>
					{
						// The new text and the current UninstallPrevious are passed to
						// GetWinUninstallProductParameter, and only the UninstallPrevious of the
						// result is stored back on selData.Package. Nothing is written to
						// uninstParam here, and the store is skipped when there is no package.
						var msiexecParameter = ConsoleUtils.GetWinUninstallProductParameter(selData?.Package?.UninstallPrevious, value);
						if (selData?.Package is not null)
							selData.Package.UninstallPrevious = msiexecParameter.UninstallPrevious;
					})));
					__builder8.AddComponentParameter(443, "ToggledValue", (object)ConsoleUtils.GetWinUninstallProductParameter(selData?.Package?.UninstallPrevious, ""));
					__builder8.AddComponentParameter(444, "UntoggledValue", (object)ConsoleUtils.GetWinUninstallProductParameter(selData?.Package?.UninstallPrevious, "APP_NAME='PRODUCTNAME'"));
					__builder8.AddComponentParameter(445, "Margin", Margin.Dense);
					__builder8.AddComponentParameter(446, "Variant", Variant.Outlined);
					__builder8.AddComponentParameter(447, "Strict", (object)true);
					__builder8.AddComponentParameter(448, "ReadOnly", (object)job.Locked);
					__builder8.AddComponentReferenceCapture(449, (object __value) =>
					{
						// msiexecUninstall gives other members access to the switch after it
						// renders.
						msiexecUninstall = (MudTextSwitch<string?>?)__value;
					});
					__builder8.CloseComponent();
				});
				__builder7.CloseComponent();
			}
		}
		// Выбор hotfix-файлов
		else if (job.ConsoleCommandType == ConsoleCommandType.HotFixInstall)
		{
			// Hotfix jobs add InstPatchSelect under the repository selector from the top of the
			// method; both are given selData.Package.
			if (job.Parameter is WinInstallPatchParameter hfixParam)
			{
				__builder7.OpenComponent<MudStack>(450);
				__builder7.AddComponentParameter(451, "Row", (object)false);
				__builder7.AddAttribute(452, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<InstPatchSelect>(484);
					__builder8.AddComponentParameter(485, "selData", selData.Package);
					// Read-only when the job is locked, as for the repository selector.
					__builder8.AddComponentParameter(486, "RepoReadOnly", (object)(bool?)(job == null | job.Locked));
					__builder8.AddComponentReferenceCapture(487, (object __value) =>
					{
						hotfixSelect = (InstPatchSelect?)__value;
					});
					__builder8.CloseComponent();
				});
				__builder7.CloseComponent();
			}
		}
		// Файловые операции: копирование/удаление файлов
		else if (job.ConsoleCommandType == ConsoleCommandType.WinCopyFiles)
		{
			// Windows copy jobs keep each value in two places: the WinCopyFilesParameter and
			// selData.CopyFileArea. Every handler in this block writes both, so the two stay in
			// step for values typed here.
			if (job.Parameter is WinCopyFilesParameter copyParam)
			{
				__builder7.OpenComponent<MudStack>(507);
				__builder7.AddComponentParameter(508, "Row", (object)false);
				__builder7.AddAttribute(509, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					// The source path field; besides storing the source, its change handler
					// derives the destination.
					__builder8.OpenComponent<MudTextField<string?>>(546);
					__builder8.AddComponentParameter(547, "Margin", Margin.Dense);
					__builder8.AddComponentParameter(548, "Clearable", (object)(!job.Locked));
					__builder8.AddComponentParameter(549, "spellcheck", "false");
					__builder8.AddComponentParameter(550, "Value", copyParam.CopySourcePath);
					//Команда заполняет целевой  путь для деплоямента
					__builder8.AddComponentParameter(551, "ValueChanged", EventCallback.Factory.Create<string?>(this, delegate (string? value)
					{
						// For a valid source path, the destination is derived as ComputerAppFolder
						// + source + the package's AdditionalDirectoryPath. When
						// AdditionalDirectoryPath is null, the fixed Uninstall\WinST suffix is
						// used instead. For example, with C:\App and "data", the destination is
						// C:\App\data\Uninstall\WinST. A rooted source such as D:\src makes
						// Path.Combine drop the app folder, giving D:\src\Uninstall\WinST.
						// When ComputerAppFolder is null, the app folder segment is left out.
						if (ConsoleUtils.IsPathValid(value))
						{
							if (selData?.Package?.AdditionalDirectoryPath is null)
								copyParam.CopyDestinationPath = Path.Combine(selData?.Package?.ComputerAppFolder ?? string.Empty, value!, @"Uninstall\WinST");
							else
								copyParam.CopyDestinationPath = Path.Combine(selData?.Package?.ComputerAppFolder ?? string.Empty, value!, selData.Package.AdditionalDirectoryPath);
						}
						else
							copyParam.CopyDestinationPath = value;
						// The source is stored only after the destination has been derived, into
						// both copyParam and CopyFileArea.SourcePath. CopyFileArea.DestinationPath
						// is not touched by this handler; it changes only through the destination
						// field's own handlers.
						copyParam.CopySourcePath = value;
						selData.CopyFileArea.SourcePath = value;
						return Task.CompletedTask;
					}));
					__builder8.AddComponentParameter(552, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<MouseEventArgs, Task>)delegate
					{
						// Clearing the source resets the destination to the app folder plus the
						// same suffix, without a source segment. With ComputerAppFolder C:\App and
						// no AdditionalDirectoryPath this gives C:\App\Uninstall\WinST; with
						// neither set, Path.Combine of an empty string gives just Uninstall\WinST.
						if (selData?.Package?.AdditionalDirectoryPath is null)
							copyParam.CopyDestinationPath = Path.Combine(selData?.Package?.ComputerAppFolder ?? string.Empty, @"Uninstall\WinST");
						else
							copyParam.CopyDestinationPath = Path.Combine(selData?.Package?.ComputerAppFolder ?? string.Empty, selData.Package.AdditionalDirectoryPath);
						// Both copies of the source are then set to null.
						copyParam.CopySourcePath = null;
						selData.CopyFileArea.SourcePath = null;
						return Task.CompletedTask;
					}));
					__builder8.AddComponentParameter(553, "Adornment", Adornment.End);
					__builder8.AddComponentParameter(554, "Variant", Variant.Outlined);
					__builder8.AddComponentParameter(555, "Label", "Файл/директория-источник");
					__builder8.AddComponentParameter(5551, "Disabled", (object)job.Locked);
					__builder8.CloseComponent();
					__builder8.OpenComponent<MudTextField<string?>>(556);
					__builder8.AddComponentParameter(557, "Margin", Margin.Dense);
					__builder8.AddComponentParameter(558, "Clearable", (object)(!job.Locked));
					__builder8.AddComponentParameter(559, "spellcheck", "false");
					__builder8.AddComponentParameter(560, "Disabled", (object)job.Locked);
					__builder8.AddComponentParameter(561, "Value", copyParam.CopyDestinationPath);
					__builder8.AddComponentParameter(562, "ValueChanged", EventCallback.Factory.Create<string?>(this, (Func<string?, Task>)delegate (string? value)
					{
						// Destination edits write both copies directly with no derivation. A typed
						// destination therefore stays until the source is edited or cleared, and
						// either of those overwrites it.
						copyParam.CopyDestinationPath = value;
						selData.CopyFileArea.DestinationPath = value;
						return Task.CompletedTask;
					}));
					__builder8.AddComponentParameter(563, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<MouseEventArgs, Task>)delegate
					{
						// Clearing the destination nulls both copies.
						copyParam.CopyDestinationPath = null;
						selData.CopyFileArea.DestinationPath = null;
						return Task.CompletedTask;
					}));
					__builder8.AddComponentParameter(564, "Adornment", Adornment.End);
					__builder8.AddComponentParameter(565, "Variant", Variant.Outlined);
					__builder8.AddComponentParameter(566, "Label", "Конечный файл/директория");
					__builder8.CloseComponent();
					__builder8.OpenComponent<MudTextField<string?>>(567);
					__builder8.AddComponentParameter(568, "Margin", Margin.Dense);
					__builder8.AddComponentParameter(569, "Clearable", (object)(!job.Locked));
					__builder8.AddComponentParameter(570, "spellcheck", "false");
					__builder8.AddComponentParameter(571, "Disabled", (object)job.Locked);
					__builder8.AddComponentParameter(572, "Value", copyParam.CopyArguments);
					__builder8.AddComponentParameter(573, "ValueChanged", EventCallback.Factory.Create<string?>(this, delegate (string? value)
					{
						// Copy arguments are kept in both places the same way.
						copyParam.CopyArguments = value;
						selData.CopyFileArea.CopyArguments = value;
						return Task.CompletedTask;
					}));
					__builder8.AddComponentParameter(574, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<MouseEventArgs, Task>)delegate
					{
						copyParam.CopyArguments = null;
						selData.CopyFileArea.CopyArguments = null;
						return Task.CompletedTask;
					}));
					__builder8.AddComponentParameter(575, "Adornment", Adornment.End);
					__builder8.AddComponentParameter(576, "Variant", Variant.Outlined);
					__builder8.AddComponentParameter(577, "Label", "Аргументы копирования");
					__builder8.CloseComponent();
					__builder8.OpenComponent<MudStack>(578);
					__builder8.AddComponentParameter(579, "Row", (object)true);
					__builder8.AddAttribute(580, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder9)
					{
						// WindowsCopyfileAreas edits the server restart settings and reports its
						// open state to OnCopyFileChangedOpenedWrapper.
						__builder9.OpenComponent<WindowsCopyfileAreas>(581);
						__builder9.AddComponentParameter(582, "OpenedChanged", EventCallback.Factory.Create<bool?>(this, OnCopyFileChangedOpenedWrapper));
						__builder9.AddComponentParameter(583, "RestartServerOnCopyFiles", (object)selData?.RestartServerOnCopyFiles);
						// The restart flag is written to selData.RestartServerOnCopyFiles, and the
						// write is skipped when selData is null.
						__builder9.AddComponentParameter(584, "RestartServerOnCopyFilesChanged", EventCallback.Factory.Create<bool?>(this, (Action<bool?>)((bool? item) =>
						{
							if (selData is not null)
								selData.RestartServerOnCopyFiles = item;
						})));
						__builder9.AddComponentParameter(585, "RestartServers", selData?.CopyFileArea?.RestartServers);
						// The restart list holds (Command, Timeout) tuples. The handler replaces
						// the whole list reference on CopyFileArea rather than editing it, and
						// skips the write when CopyFileArea is null.
						__builder9.AddComponentParameter(586, "RestartServersChanged", EventCallback.Factory.Create<List<(string Command, int Timeout)>?>(this, (Action<List<(string Command, int Timeout)>?>)((List<(string Command, int Timeout)>? restartServers) =>
						{
							if (selData?.CopyFileArea is not null)
								selData.CopyFileArea.RestartServers = restartServers;
						})));
						__builder9.CloseComponent();
					});
					__builder8.CloseComponent();
				});
				__builder7.CloseComponent();
			}
		}
		// Выбор сценария/конфигурации
		else if (job.ConsoleCommandType == ConsoleCommandType.InstallProduct)
		{
			// InstallProduct jobs show UninstSelect bound to selData.Package, read-only when the
			// job is locked; its reference lands in uninstSelect.
			if (job.Parameter is InstallProductParameter instParam)
			{
				__builder7.OpenComponent<MudStack>(545);
				__builder7.AddComponentParameter(546, "Row", (object)false);
				__builder7.AddAttribute(547, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					__builder8.OpenComponent<UninstSelect>(270);
					__builder8.AddComponentParameter(271, "selData", selData.Package);
					__builder8.AddComponentParameter(272, "RepoReadOnly", (object)(bool?)(job == null | job.Locked));
					__builder8.AddComponentReferenceCapture(273, (object __value) =>
					{
						uninstSelect = (UninstSelect?)__value;
					});
					__builder8.CloseComponent();
				});
				__builder7.CloseComponent();
			}
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.UninstallProduct)
		{
			// UninstallProduct delegates its controls to BuildUninstallProductParameters inside a
			// vertical stack.
			if (job.Parameter is UninstallProductParameter uninstParam)
			{
				__builder7.OpenComponent<MudStack>(666);
				__builder7.AddComponentParameter(667, "Row", (object)false);
				__builder7.AddAttribute(668, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					BuildUninstallProductParameters(__builder8, uninstParam);
				});
				__builder7.CloseComponent();
			}
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.RunScript)
		{
			// RunScript delegates to BuildRunScriptParameters inside a MudItem.
			if (job.Parameter is RunScriptParameter rsParam)
			{
				__builder7.OpenComponent<MudItem>(721);
				__builder7.AddAttribute(722, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					BuildRunScriptParameters(__builder8, rsParam);
				});
				__builder7.CloseComponent();
			}
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.SetConfig && job.Parameter is SetConfigParameter setConfigParam)
		{
			// The parameter type test is folded into the else-if here. A SetConfig job with
			// another parameter type therefore falls through to the CopyFiles test, which fails on
			// the command type, and nothing renders.
			__builder7.OpenComponent<MudTextField<string?>>(728);
			__builder7.AddComponentParameter(729, "Margin", Margin.Dense);
			__builder7.AddComponentParameter(730, "Clearable", (object)(!job.Locked));
			__builder7.AddComponentParameter(731, "spellcheck", "false");
			__builder7.AddComponentParameter(732, "Value", setConfigParam.ConfigFilePath);
			// Path edits are stored only in ConfigFilePath.
			__builder7.AddComponentParameter(733, "ValueChanged", EventCallback.Factory.Create<string?>(this, (Func<string?, Task>)(value =>
			{
				setConfigParam.ConfigFilePath = value;
				return Task.CompletedTask;
			})));
			__builder7.AddComponentParameter(734, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<Task>)(() =>
			{
				setConfigParam.ConfigFilePath = null;
				return Task.CompletedTask;
			})));
			__builder7.AddComponentParameter(735, "Label", "Путь к файлу конфигурации");
			__builder7.AddComponentParameter(736, "Variant", Variant.Outlined);
			__builder7.AddComponentParameter(737, "Disabled", (object)job.Locked);
			__builder7.CloseComponent();
			// A file chosen in the upload control is passed, together with setConfigParam, to
			// OnConfigFileSelected. The clickable element that opens the picker is rendered by
			// BuildConfigFileActivator.
			__builder7.OpenComponent<MudFileUpload<IBrowserFile>>(738);
			__builder7.AddComponentParameter(739, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, (Action<IBrowserFile>)(file => OnConfigFileSelected(file, setConfigParam))));
			__builder7.AddAttribute(740, "ActivatorContent", (RenderFragment)BuildConfigFileActivator);
			__builder7.CloseComponent();
			__builder7.AddMarkupContent(749, "\r\n\t\t\t\t\t\t\t\t");
			__builder7.OpenComponent<MudTextField<string?>>(750);
			__builder7.AddComponentParameter(751, "Margin", Margin.Dense);
			__builder7.AddComponentParameter(752, "Value", setConfigParam.ConfigFileContent);
			__builder7.AddComponentParameter(753, "ValueChanged", EventCallback.Factory.Create<string?>(this, (Action<string?>)(value =>
			{
				setConfigParam.ConfigFileContent = value;
			})));
			__builder7.AddComponentParameter(754, "Label", "Содержимое файла конфигурации");
			// The content field is read-only, so its text changes only when ConfigFileContent is
			// set by other code.
			__builder7.AddComponentParameter(755, "ReadOnly", (object)true);
			__builder7.AddComponentParameter(756, "Variant", Variant.Filled);
			__builder7.AddComponentParameter(757, "Lines", (object)3);
			__builder7.CloseComponent();
		}
		else if (job.ConsoleCommandType == ConsoleCommandType.CopyFiles)
		{
			// Generic copy jobs edit CopyFilesParameter alone. Unlike WinCopyFiles, nothing is
			// mirrored into selData.CopyFileArea, and the destination is never derived from the
			// source.
			if (job.Parameter is CopyFilesParameter copyParam)
			{
				__builder7.OpenComponent<MudTextField<string?>>(758);
				__builder7.AddComponentParameter(759, "Margin", Margin.Dense);
				__builder7.AddComponentParameter(760, "Clearable", (object)(!job.Locked));
				__builder7.AddComponentParameter(761, "spellcheck", "false");
				__builder7.AddComponentParameter(762, "Disabled", (object)job.Locked);
				__builder7.AddComponentParameter(763, "Value", copyParam.CopySourcePath);
				__builder7.AddComponentParameter(764, "ValueChanged", EventCallback.Factory.Create<string?>(this, (Func<string?, Task>)(value =>
				{
					// Each field's change handler writes only its own property, and its clear
					// button sets that property to null.
					copyParam.CopySourcePath = value;
					return Task.CompletedTask;
				})));
				__builder7.AddComponentParameter(765, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<MouseEventArgs, Task>)(_ =>
				{
					copyParam.CopySourcePath = null;
					return Task.CompletedTask;
				})));
				__builder7.AddComponentParameter(766, "Adornment", Adornment.Start);
				__builder7.AddComponentParameter(767, "Variant", Variant.Outlined);
				__builder7.AddComponentParameter(768, "Label", "Файл/директория-источник");
				__builder7.CloseComponent();
				__builder7.OpenComponent<MudTextField<string?>>(769);
				__builder7.AddComponentParameter(770, "Margin", Margin.Dense);
				__builder7.AddComponentParameter(771, "Clearable", (object)(!job.Locked));
				__builder7.AddComponentParameter(772, "spellcheck", "false");
				__builder7.AddComponentParameter(773, "Disabled", (object)job.Locked);
				__builder7.AddComponentParameter(774, "Value", copyParam.CopyDestinationPath);
				__builder7.AddComponentParameter(775, "ValueChanged", EventCallback.Factory.Create<string?>(this, (Func<string?, Task>)(value =>
				{
					copyParam.CopyDestinationPath = value;
					return Task.CompletedTask;
				})));
				__builder7.AddComponentParameter(776, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<MouseEventArgs, Task>)(_ =>
				{
					copyParam.CopyDestinationPath = null;
					return Task.CompletedTask;
				})));
				__builder7.AddComponentParameter(777, "Adornment", Adornment.Start);
				__builder7.AddComponentParameter(778, "Variant", Variant.Outlined);
				__builder7.AddComponentParameter(779, "Label", "Конечный файл/директория");
				__builder7.CloseComponent();
				__builder7.OpenComponent<MudTextField<string?>>(780);
				__builder7.AddComponentParameter(781, "Margin", Margin.Dense);
				__builder7.AddComponentParameter(782, "Clearable", (object)(!job.Locked));
				__builder7.AddComponentParameter(783, "spellcheck", "false");
				__builder7.AddComponentParameter(784, "Disabled", (object)job.Locked);
				__builder7.AddComponentParameter(785, "Value", copyParam.CopyArguments);
				__builder7.AddComponentParameter(786, "ValueChanged", EventCallback.Factory.Create<string?>(this, (Func<string?, Task>)(value =>
				{
					copyParam.CopyArguments = value;
					return Task.CompletedTask;
				})));
				__builder7.AddComponentParameter(787, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<MouseEventArgs, Task>)(_ =>
				{
					copyParam.CopyArguments = null;
					return Task.CompletedTask;
				})));
				__builder7.AddComponentParameter(788, "Adornment", Adornment.Start);
				__builder7.AddComponentParameter(789, "Variant", Variant.Text);
				__builder7.AddComponentParameter(790, "Label", "Аргументы копирования");
				__builder7.CloseComponent();
				// Further copy options are built by BuildCopyFilesOptions inside a horizontal
				// stack.
				__builder7.OpenComponent<MudStack>(791);
				__builder7.AddComponentParameter(792, "Row", (object)true);
				__builder7.AddAttribute(793, "ChildContent", (RenderFragment)delegate (RenderTreeBuilder __builder8)
				{
					BuildCopyFilesOptions(__builder8, copyParam);
				});
				__builder7.CloseComponent();
			}
		}
	}
}
