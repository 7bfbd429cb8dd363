/*
 * Compiler-generated helpers that place Blazor's Virtualize<TItem> list component into a render
 * tree, with TItem inferred from the arguments. CreateVirtualize_0 serves a list that loads its
 * items on demand through an ItemsProvider delegate and hands the created component back to the
 * page. CreateVirtualize_1 serves a list backed by an in-memory collection.
 */
using System.Runtime.CompilerServices;
#pragma warning disable 1591

namespace __Blazor.Welletec.GARVANEX.Console.Components.ConsoleLogJournal
{
    #line hidden
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.AspNetCore.Components.Razor.Extensions", "9.0.10")]
    [global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("Trimming", "IL2111",
        Justification = "Blazor-suppressed warning relating to generic component parameter types. See https://github.com/dotnet/aspnetcore/issues/49798.")]
    #nullable restore
    internal static class TypeInference
    {
        /// <summary>
        /// OverscanCount is the number of extra items rendered beyond the visible area, and
        /// ItemSize is the estimated item height in pixels. The reference capture must come after
        /// all parameters; it casts the component to Virtualize&lt;TItem&gt; before passing it to
        /// __arg4, so the page holds a reference it can call later.
        /// </summary>
        public static void CreateVirtualize_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::Microsoft.AspNetCore.Components.Web.Virtualization.ItemsProviderDelegate<TItem> __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, global::System.Single __arg2, int __seq3, global::Microsoft.AspNetCore.Components.RenderFragment<TItem>? __arg3, int __seq4, global::System.Action<global::Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<TItem>?> __arg4)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "ItemsProvider", (object)__arg0);
        __builder.AddComponentParameter(__seq1, "OverscanCount", (object?)__arg1);
        __builder.AddComponentParameter(__seq2, "ItemSize", (object?)__arg2);
        __builder.AddComponentParameter(__seq3, "ChildContent", (object?)__arg3);
        __builder.AddComponentReferenceCapture(__seq4, (__value) => {
        __arg4((global::Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<TItem>?)__value);
    }
    );
        __builder.CloseComponent();
        }
        /// <summary>
        /// Sets Items instead of ItemsProvider, since Virtualize accepts only one of the two, and
        /// leaves ItemSize at its default; no component reference is captured here.
        /// </summary>
        public static void CreateVirtualize_1<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.ICollection<TItem>? __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment<TItem>? __arg2)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<TItem>>(seq);
        __builder.AddComponentParameter(__seq0, "Items", (object?)__arg0);
        __builder.AddComponentParameter(__seq1, "OverscanCount", (object?)__arg1);
        __builder.AddComponentParameter(__seq2, "ChildContent", (object?)__arg2);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
