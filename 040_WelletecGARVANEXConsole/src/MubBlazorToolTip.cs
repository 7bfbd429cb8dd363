using MudBlazor;
namespace Welletec.GARVANEX.Console;
	/// <summary>
	/// Shows only on hover; click and focus do not open it.
	/// </summary>
	public class MubBlazorToolTip : MudTooltip
{
	public MubBlazorToolTip()
	{
		this.ShowOnClick = false;
		this.ShowOnFocus = false;
	}
}
