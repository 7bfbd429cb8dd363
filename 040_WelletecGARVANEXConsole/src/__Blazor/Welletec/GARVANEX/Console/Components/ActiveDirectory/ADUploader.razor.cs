/*
 * Compiler-generated helper that adds a MudBlazor MudTextField<T> to a render tree for a Razor
 * component. Routing the call through a generic method lets C# infer T from the Value and
 * ValueChanged arguments, which the markup does not state.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591

namespace __Blazor.Welletec.GARVANEX.Console.Components.ActiveDirectory
{
    #line hidden
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.AspNetCore.Components.Razor.Extensions", "9.0.10")]
    [global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("Trimming", "IL2111",
        Justification = "Blazor-suppressed warning relating to generic component parameter types. See https://github.com/dotnet/aspnetcore/issues/49798.")]
    #nullable restore
    internal static class TypeInference
    {
        /// <summary>
        /// Each __seqN is the fixed sequence number of one parameter, which the renderer uses to
        /// match frames between renders. All parameters must be added between OpenComponent and
        /// CloseComponent, and each value is cast to object for AddComponentParameter.
        /// </summary>
        public static void CreateMudTextField_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::MudBlazor.Margin __arg0, int __seq1, global::MudBlazor.Adornment __arg1, int __seq2, global::System.String? __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg3, int __seq4, global::System.String? __arg4, int __seq5, T __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg6)
        {
        __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Margin", (object)__arg0);
        __builder.AddComponentParameter(__seq1, "Adornment", (object)__arg1);
        __builder.AddComponentParameter(__seq2, "AdornmentIcon", (object?)__arg2);
        __builder.AddComponentParameter(__seq3, "OnAdornmentClick", (object)__arg3);
        __builder.AddComponentParameter(__seq4, "Label", (object?)__arg4);
        __builder.AddComponentParameter(__seq5, "Value", (object?)__arg5);
        __builder.AddComponentParameter(__seq6, "ValueChanged", (object?)__arg6);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
