using Microsoft.AspNetCore.Components;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// The console's start page "/" (MainLayout navigates there; the breadcrumbs' home link "#" is "/#"): MainLayout with
    /// an empty body. Without a page here the router answers that link with a full reload, which for "/#" loops.
    /// </summary>
    [Route("/")]
    public class Home : ComponentBase
    {
    }
}
