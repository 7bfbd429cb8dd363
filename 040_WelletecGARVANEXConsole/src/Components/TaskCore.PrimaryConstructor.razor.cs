using System;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
	public partial class TaskCore() : ComponentPlus
	{
	}
}
