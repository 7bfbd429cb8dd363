/*
 * Wraps browser clipboard access through JS interop. Reading calls the standard
 * navigator.clipboard.readText, while writing calls a Clipboard.Copy function that the page
 * scripts must provide, and returns whatever string that function gives back.
 */
using Microsoft.JSInterop;

namespace Welletec.GARVANEX.Console.Data
{
    public sealed class ClipboardService : IDisposable
    {
        private readonly IJSRuntime _jsRuntime;

        public ClipboardService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public void Dispose()
        {
        }

        public ValueTask<string> ReadTextAsync()
        {
            return _jsRuntime.InvokeAsync<string>("navigator.clipboard.readText");
        }

        public async Task<string> WriteTextAsync(string text)
        {
            return await _jsRuntime.InvokeAsync<string>("Clipboard.Copy", text);
        }
    }
}
