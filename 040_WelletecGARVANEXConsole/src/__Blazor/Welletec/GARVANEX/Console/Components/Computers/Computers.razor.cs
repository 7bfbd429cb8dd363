/*
 * Compiler-generated helpers that add CascadingValue<TValue> components to a render tree, so that
 * descendants receive the value as a cascading parameter. TValue is inferred from the value passed
 * in, and there is one method per call site, which is why the two bodies are identical.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591

namespace __Blazor.Welletec.GARVANEX.Console.Components.Computers
{
    #line hidden
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.AspNetCore.Components.Razor.Extensions", "9.0.10")]
    [global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("Trimming", "IL2111",
        Justification = "Blazor-suppressed warning relating to generic component parameter types. See https://github.com/dotnet/aspnetcore/issues/49798.")]
    #nullable restore
    internal static class TypeInference
    {
        /// <summary>
        /// Adds the value and the ChildContent fragment that renders the descendants under their
        /// fixed sequence numbers, between OpenComponent and CloseComponent.
        /// </summary>
        public static void CreateCascadingValue_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", (object)__arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", (object?)__arg1);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Same body as CreateCascadingValue_0, serving a second call site; only the name differs.
        /// </summary>
        public static void CreateCascadingValue_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", (object)__arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", (object?)__arg1);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
