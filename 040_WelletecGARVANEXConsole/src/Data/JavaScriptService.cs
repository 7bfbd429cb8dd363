// Calls the console's JavaScript: the page's JS runtime and the functions of a component's own script module.
using Microsoft.JSInterop;

namespace Welletec.GARVANEX.Console.Data
{
    public class JavaScriptService
    {
        public JavaScriptService(IJSRuntime jsRuntime) { JsRuntime = jsRuntime; }

        public IJSRuntime JsRuntime { get; }

        /// <summary>
        /// Imports the component's script module and calls one of its functions. A component compiled to C# has no
        /// .razor file beside its module, and the SDK refuses a lone *.razor.js, so the module ships as *.module.js.
        /// </summary>
        public async Task<(bool, string)> JsForRazorPage(string component, string modulePath, string function, params object?[] args)
        {
            try
            {
                var module = await JsRuntime.InvokeAsync<IJSObjectReference>("import", modulePath.Replace(".razor.js", ".module.js"));
                await module.InvokeVoidAsync(function, args);
                return (true, string.Empty);
            }
            catch (Exception ex)
            {
                return (false, $"{component}: {ex.Message}");
            }
        }
    }
}
