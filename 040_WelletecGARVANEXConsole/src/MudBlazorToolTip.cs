/*
 * A MudBlazor tooltip that never opens on click or on focus.
 */
using MudBlazor;
namespace Welletec.GARVANEX.Console;
	public class MudBlazorToolTip : MudTooltip
{
	public MudBlazorToolTip()
	{
		this.ShowOnClick = false;
		this.ShowOnFocus = false;
	}
}
