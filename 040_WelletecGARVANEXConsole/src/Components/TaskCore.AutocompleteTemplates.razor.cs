using Microsoft.AspNetCore.Components;

namespace Welletec.GARVANEX.Console.Components
{
	/// <summary>
	/// Templates of the autocompletes in TaskCore_Autocomplete that no piece holds: the reload
	/// buttons' text (as in TaskCore.razor) and an empty before-items slot.
	/// </summary>
	public partial class TaskCore
	{
		private static readonly RenderFragment _hotMaxItemsReloadButtonContent = builder => builder.AddContent(623, "Обновить");
		private static readonly RenderFragment _storageItemsReloadButtonContent = builder => builder.AddContent(704, "Обновить");
		private static readonly RenderFragment EmptyBeforeItemsTemplate = builder => { };
	}
}
