/*
 * Builds the input fields for editing a WinCopyFilesParameter inside TaskCore: one text field for
 * the source path, one for the destination path, and a tooltip around an arguments field produced
 * by CopyArgumentsField. Each field reads its value from the shared copyParam object and writes
 * edits straight back into it, then awaits OnParameterChanged(false). While job.Locked is true,
 * every field is disabled and its clear button is hidden.
 */
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace Welletec.GARVANEX.Console.Components;
public partial class TaskCore : ComponentPlus
{
	/// <summary>
	/// Поля ввода параметров копирования файлов
	/// </summary>
	/// <param name="copyParam">Параметры копирования</param>
	/// <returns></returns>
	private RenderFragment CopyFilesParameterFields(WinCopyFilesParameter copyParam) => builder =>
	{
		// Sequence numbers are fixed literals that Blazor's diffing matches between renders, so
		// they must stay unique and unchanged within this fragment.
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Margin", Margin.Dense);
		builder.AddComponentParameter(2, "Label", "Файл/директория для копирования (источник)");
		builder.AddComponentParameter(3, "Value", copyParam.CopySourcePath);
		// Locked state is read each time the fragment renders, so locking or unlocking the job
		// takes effect on the next render.
		builder.AddComponentParameter(4, "Clearable", !job.Locked);
		builder.AddComponentParameter(5, "Disabled", job.Locked);
		// The callback is bound to this component, so after copyParam is mutated in place and
		// OnParameterChanged runs, the component re-renders with the new value.
		builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, async value =>
		{
			copyParam.CopySourcePath = value;
			await OnParameterChanged(false);
		}));
		builder.AddComponentParameter(7, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
		{
			// Clearing stores an empty string rather than null, so the property keeps a string
			// value.
			copyParam.CopySourcePath = string.Empty;
			await OnParameterChanged(false);
		}));
		builder.AddComponentParameter(8, "Adornment", Adornment.Start);
		builder.AddComponentParameter(9, "Variant", Variant.Outlined);
		builder.CloseComponent();

		builder.OpenComponent<MudTextField<string>>(10);
		builder.AddComponentParameter(11, "Margin", Margin.Dense);
		builder.AddComponentParameter(12, "Label", "Конечный файл/директория");
		builder.AddComponentParameter(13, "Clearable", !job.Locked);
		builder.AddComponentParameter(14, "Value", copyParam.CopyDestinationPath);
		builder.AddComponentParameter(15, "Disabled", job.Locked);
		builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, async value =>
		{
			copyParam.CopyDestinationPath = value;
			await OnParameterChanged(false);
		}));
		builder.AddComponentParameter(17, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
		{
			copyParam.CopyDestinationPath = string.Empty;
			await OnParameterChanged(false);
		}));
		builder.AddComponentParameter(18, "Adornment", Adornment.Start);
		builder.AddComponentParameter(19, "Variant", Variant.Outlined);
		builder.CloseComponent();

		// The arguments field is passed as a separate RenderFragment, so its own sequence
		// numbering starting at 0 does not clash with the numbers used here.
		builder.OpenComponent<MudTooltip>(20);
		builder.AddComponentParameter(21, "Text", "Аргументы команды xcopy");
		builder.AddAttribute(22, "ChildContent", CopyArgumentsField(copyParam));
		builder.CloseComponent();
	};

	/// <summary>
	/// Поле ввода аргументов копирования
	/// </summary>
	/// <param name="copyParam">Параметры копирования</param>
	/// <returns></returns>
	private RenderFragment CopyArgumentsField(WinCopyFilesParameter copyParam) => builder =>
	{
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Margin", Margin.Dense);
		builder.AddComponentParameter(2, "Label", "Аргументы копирования");
		builder.AddComponentParameter(3, "Clearable", !job.Locked);
		builder.AddComponentParameter(4, "Value", copyParam.CopyArguments);
		builder.AddComponentParameter(5, "Disabled", job.Locked);
		builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, async value =>
		{
			copyParam.CopyArguments = value;
			await OnParameterChanged(false);
		}));
		builder.AddComponentParameter(7, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
		{
			copyParam.CopyArguments = string.Empty;
			await OnParameterChanged(false);
		}));
		builder.AddComponentParameter(8, "Adornment", Adornment.Start);
		// Uses the Text variant, unlike the outlined path fields, so this field looks different
		// from the two path fields.
		builder.AddComponentParameter(9, "Variant", Variant.Text);
		builder.CloseComponent();
	};
}
