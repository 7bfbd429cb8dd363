/*
 * Holds the code-behind of the user menu: an SVG path string for the user icon and two services
 * the framework injects, connection info and the MudBlazor dialog service.
 */
using System;
using System.Timers;
using Blazored.LocalStorage;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.Console.Data;
using Proto.Remote.GrpcNet;
using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class UserMenu
    {
        private const string UserIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";

        /// <summary>
        /// The null! initializer only quiets nullability warnings, because Blazor sets injected
        /// properties before the component renders.
        /// </summary>
        [Inject] ConnectionInfo connectInfo { get; set; } = null!;

        [Inject]
        IDialogService DialogService { get; set; }=null;
    }
}
