using System.Threading;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// Render root of the task editor: per command type the fields that Validate reads (selData.Package,
	/// the job's parameter, the before/after scripts), built from the editor's own search and select
	/// handlers, its autocomplete pieces and the script components.
	/// </summary>
	public partial class TaskCore
	{
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (job == null || selData == null || job.ConsoleCommandType == null) return;
			// The editor in a form whose CustomValidation shows Validate's and ShowParseErrors' messages in the summary (as ScriptArguments).
			builder.OpenComponent<EditForm>(0);
			builder.AddComponentParameter(1, "Model", this);
			builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => form =>
			{
				form.OpenComponent<CustomValidation>(3);
				form.AddComponentReferenceCapture(4, v => userValidation = (CustomValidation)v);
				form.CloseComponent();
				form.OpenComponent<MudStack>(5);
				form.AddComponentParameter(6, "Class", "mud-width-full");
				form.AddAttribute(7, "ChildContent", (RenderFragment)BuildCommandEditor);
				form.CloseComponent();
				form.OpenComponent<MudText>(8);
				form.AddComponentParameter(9, "Color", Color.Error);
				form.AddAttribute(10, "ChildContent", (RenderFragment)(text => { text.OpenComponent<ValidationSummary>(11); text.CloseComponent(); }));
				form.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void BuildCommandEditor(RenderTreeBuilder b)
		{
			switch (job.ConsoleCommandType)
			{
				case ConsoleCommandType.WinInstallProduct:
					RepoSelect(b);
					ItemAutocomplete(b, 10, "Программный продукт", SearchMsi, OnMsiSelectedChanged, PackageMsiNameText);
					WinScripts(b);
					break;
				case ConsoleCommandType.WinInstallPatch:
					RepoSelect(b);
					ItemAutocomplete(b, 10, "Обновление (msp)", SearchMsp, OnMspSelectedChanged, e => e?.MspName());
					break;
				case ConsoleCommandType.WinRunExe:
					RepoSelect(b);
					ItemAutocomplete(b, 10, "Исполняемый файл", SearchExe, OnExeSelectedChanged, e => e?.Name);
					break;
				case ConsoleCommandType.WinUninstallProduct:
				case ConsoleCommandType.WinReinstallProduct:
				case ConsoleCommandType.UninstallProduct:
					ItemAutocomplete(b, 10, "Установленное ПО", SearchInstalledProducts, OnSelectProduct, e => e?.InstalledProductName());
					if (job.Unix) LinScripts(b); else WinScripts(b);
					break;
				case ConsoleCommandType.WinReconfigureProduct:
					ItemAutocomplete(b, 10, "Установленное ПО", SearchInstalledProducts, OnSelectProduct, e => e?.InstalledProductName());
					b.OpenComponent<ReconfigureProduct>(30);
					b.AddComponentParameter(31, "job", job);
					b.AddComponentParameter(32, "selData", selData);
					b.AddComponentParameter(33, "OnParameterChanged", EventCallback.Factory.Create(this, ValidateParameter));
					b.AddComponentReferenceCapture(34, v => reconfigCore = (ReconfigureProduct)v);
					b.CloseComponent();
					break;
				case ConsoleCommandType.WinRunScript:
					b.OpenComponent<WindowsScript>(40);
					b.AddComponentParameter(41, "selData", selData.Package);
					b.AddComponentParameter(42, "script", job.Parameter as RunScriptParameter);
					b.AddComponentParameter(43, "scriptReadonly", job.Locked);
					b.AddComponentParameter(44, "before", (bool?)null);
					b.AddComponentParameter(45, "OnParameterChanged", EventCallback.Factory.Create(this, ValidateParameter));
					b.AddComponentReferenceCapture(46, v => winScript = (WindowsScript)v);
					b.CloseComponent();
					break;
				case ConsoleCommandType.RunScript:
					b.OpenComponent<LinuxScript>(50);
					b.AddComponentParameter(51, "script", job.Parameter as RunScriptParameter);
					b.AddComponentParameter(52, "scriptReadonly", job.Locked);
					b.AddComponentParameter(53, "OnParameterChanged", EventCallback.Factory.Create(this, ValidateParameter));
					b.AddComponentReferenceCapture(54, SetLinuxScript);
					b.CloseComponent();
					break;
				case ConsoleCommandType.InstallProduct:
					BeforeItemsTemplate_LinuxRepo(b);
					b.OpenComponent<MudAutocomplete<string>>(60);
					b.AddComponentParameter(61, "Label", "Пакет");
					b.AddComponentParameter(62, "Variant", Variant.Outlined);
					b.AddComponentParameter(63, "Value", (job.Parameter as InstallProductParameter)?.PackageName);
					b.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<string>(this, OnLinuxPackageSelect));
					b.AddComponentParameter(65, "SearchFunc", new System.Func<string, CancellationToken, Task<IEnumerable<string>>>(GetLinuxPackages));
					b.AddComponentParameter(66, "Disabled", job.Locked);
					b.AddComponentParameter(67, "NoItemsTemplate", LinuxPackageNoItemsTemplate);
					b.AddComponentParameter(68, "MoreItemsTemplate", HotMaxItemsReloadSomeTooltip);
					b.AddComponentReferenceCapture(69, CaptureDebPackageAutocomplete);
					b.CloseComponent();
					LinScripts(b);
					break;
			}
		}

		private void RepoSelect(RenderTreeBuilder b)
		{
			b.OpenComponent<WinRepoSelect>(3);
			b.AddComponentParameter(4, "selData", selData.Package);
			b.AddComponentParameter(5, "RepoReadOnly", (bool?)job.Locked);
			b.AddComponentReferenceCapture(6, v => winRepoSelect = (WinRepoSelect)v);
			b.CloseComponent();
		}

		private void ItemAutocomplete(RenderTreeBuilder b, int seq, string label, System.Func<string, CancellationToken, Task<IEnumerable<StorageItem>?>> search,
			System.Func<StorageItem?, Task> changed, System.Func<StorageItem, string?> text)
		{
			b.OpenComponent<MudAutocomplete<StorageItem>>(seq);
			b.AddComponentParameter(seq + 1, "Label", label);
			b.AddComponentParameter(seq + 2, "Variant", Variant.Outlined);
			b.AddComponentParameter(seq + 3, "Value", selData.Package.Item);
			b.AddComponentParameter(seq + 4, "ValueChanged", EventCallback.Factory.Create<StorageItem>(this, changed));
			b.AddComponentParameter(seq + 5, "SearchFunc", search);
			b.AddComponentParameter(seq + 6, "ToStringFunc", text);
			b.AddComponentParameter(seq + 7, "Disabled", job.Locked);
			b.AddComponentParameter(seq + 8, "MaxItems", selData.MaxAutocompleteItems);
			b.AddComponentParameter(seq + 9, "MoreItemsTemplate", StorageItemsReloadButton);
			b.AddComponentParameter(seq + 10, "NoItemsTemplate", LinResultNotFound);
			b.AddComponentReferenceCapture(seq + 11, CaptureStorageItemAutocomplete);
			b.CloseComponent();
		}

		private void WinScripts(RenderTreeBuilder b)
		{
			b.OpenComponent<WindowsScripts>(70);
			b.AddComponentParameter(71, "selData", selData);
			b.AddComponentParameter(72, "winParam", job.Parameter as WinCommandParameter);
			b.AddComponentParameter(73, "ScriptReadOnly", (bool?)job.Locked);
			b.AddComponentParameter(74, "OnParameterChanged", EventCallback.Factory.Create(this, ValidateParameter));
			b.AddComponentReferenceCapture(75, v => winScripts = (WindowsScripts)v);
			b.CloseComponent();
		}

		private void LinScripts(RenderTreeBuilder b)
		{
			b.OpenComponent<LinuxScripts>(80);
			b.AddComponentParameter(81, "selData", selData);
			b.AddComponentParameter(82, "linParam", job.Parameter as LinuxCommandParameter);
			b.AddComponentParameter(83, "ScriptReadOnly", (bool?)job.Locked);
			b.AddComponentParameter(84, "OnParameterChanged", EventCallback.Factory.Create(this, ValidateParameter));
			b.AddComponentReferenceCapture(85, CaptureLinuxScripts);
			b.CloseComponent();
		}
	}
}
