/*
 * Catches exceptions thrown while rendering its child content, logs them, and shows a panel
 * describing the failure in place of the children until the user resets it. When an error arrives,
 * OnErrorAsync flattens the exception chain with GetExceptionTree, formats it with
 * FormatFullException, sends it to the injected logger and appends it to ErrorLog.txt in the
 * current directory. BuildRenderTree shows ChildContent while CurrentException is null. Otherwise
 * it renders a header with a reset button, then either the caller's ErrorContent or one block per
 * flattened exception with its message and stack trace. The reset button calls Recover, which
 * clears the stored tree before the base boundary renders the children again.
 */
using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System.Text;

namespace Welletec.GARVANEX.Console.Components;

/// <summary>
/// Extends the framework ErrorBoundary, so CurrentException, ChildContent and ErrorContent come
/// from the base class, and the base sets CurrentException when a descendant throws.
/// </summary>
public class ConsoleErrorBoundary : ErrorBoundary
{
    /// <summary>
    /// Stays null when no ILoggerFactory is injected; every use goes through ?. so logging is then
    /// skipped.
    /// </summary>
    private ILogger? _logger;
    /// <summary>
    /// Filled with the flattened chain in OnErrorAsync and emptied in Recover; rendering rebuilds
    /// the tree from CurrentException itself.
    /// </summary>
    private List<ExceptionInfo> _exceptionTree = [];

    [Inject] ILoggerFactory? loggerFactory { get; set; } = null;

    /// <summary>
    /// The numeric first argument of each builder call is a sequence number the renderer uses to
    /// diff frames; each call site keeps a fixed number, so the per-exception loop reuses numbers
    /// 27 to 47 on every pass.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The style block is emitted before the branch, so it is present both while the children
        // render normally and while the error panel is shown.
        __builder.AddMarkupContent(0, "<style>\n    .error_desc {\n        row-gap: 0.938rem;\n        display: flex;\n        flex-direction: column;\n    }\n\n    .exception-detail {\n        margin-bottom: 1rem;\n        padding: 0.5rem;\n        border-left: 3px solid #ff6b6b;\n        background-color: rgba(255, 235, 59, 0.1);\n    }\n\n    .inner-exception {\n        margin-left: 2rem;\n        border-left-color: #ffd93e;\n    }\n\n    .stack-trace {\n        font-size: 0.85rem;\n        max-height: 300px;\n        overflow: auto;\n        white-space: pre-wrap;\n        font-family: 'Consolas', monospace;\n        background-color: #1e1e1e;\n        color: #d4d4d4;\n        padding: 0.5rem;\n        border-radius: 4px;\n        margin-top: 0.5rem;\n    }\n</style>");
        // Null means no error has been caught since the last reset, so the wrapped content renders
        // unchanged.
        if (this.CurrentException == null)
        {
            __builder.AddContent(1, this.ChildContent);
        }
        else
        {
            // The panel is capped at 500px high with overflow:auto, so long stack traces scroll
            // inside it rather than stretching the page.
            __builder.OpenComponent<global::MudBlazor.MudPaper>(2);
            __builder.AddComponentParameter(3, "MaxWidth", "100%");
            __builder.AddComponentParameter(4, "MaxHeight", "500px");
            __builder.AddComponentParameter(5, "Style", "overflow:auto; background-color: #ffea3ac7; border: 0.063rem dashed #cbc37f; margin: 1.438rem;");
            __builder.AddComponentParameter(6, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0));
            __builder.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(8, "div");
                __builder2.AddAttribute(9, "class", "pa-5 error_desc");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "style", "display: flex; justify-content: space-between; align-items: center;");
                __builder2.OpenComponent<global::MudBlazor.MudText>(12);
                __builder2.AddComponentParameter(13, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h5));
                __builder2.AddComponentParameter(14, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Error));
                __builder2.AddAttribute(15, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(16, "\n                    ⚠️ Ошибочка вышла!\n                ");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(17, "\n                ");
                __builder2.OpenComponent<global::MudBlazor.MudButton>(18);
                __builder2.AddComponentParameter(19, "StartIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M17.65 6.35c-1.63-1.63-3.94-2.57-6.48-2.31-3.67.37-6.69 3.35-7.1 7.02C3.52 15.91 7.27 20 12 20c3.19 0 5.93-1.87 7.21-4.56.32-.67-.16-1.44-.9-1.44-.37 0-.72.2-.88.53-1.13 2.43-3.84 3.97-6.8 3.31-2.22-.49-4.01-2.3-4.48-4.52C5.31 9.44 8.26 6 12 6c1.66 0 3.14.69 4.22 1.78l-1.51 1.51c-.63.63-.19 1.71.7 1.71H19c.55 0 1-.45 1-1V6.41c0-.89-1.08-1.34-1.71-.71l-.64.65z\"/>");
                __builder2.AddComponentParameter(20, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Filled));
                __builder2.AddComponentParameter(21, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
                __builder2.AddComponentParameter(22, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                // Wraps this class's Recover, so a click clears _exceptionTree as well as
                // resetting the base boundary.
                __builder2.AddComponentParameter(23, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new global::System.Action(Recover))));
                __builder2.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(25, "\n                    Сброс\n                ");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                
                // A caller-supplied ErrorContent template replaces only the built-in exception
                // list; the header with the reset button and the footer text are still rendered
                // around it.
                if (ErrorContent != null)
                {
                    __builder2.AddContent(26, ErrorContent(CurrentException!));
                }
                else
                {
                    // Walks the chain in the same order FormatFullException logs it: the caught
                    // exception at depth 0, then its inner exceptions depth-first.
                    foreach (var ex in GetExceptionTree(CurrentException, 0))
                    {
                        __builder2.OpenElement(27, "div");
                        // Any entry below the root gets the inner-exception class, which indents
                        // it 2rem and changes the border colour.
                        __builder2.AddAttribute(28, "class", "exception-detail " + (ex.Depth > 0 ? "inner-exception" : ""));
                        __builder2.OpenComponent<global::MudBlazor.MudText>(29);
                        __builder2.AddComponentParameter(30, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle1));
                        __builder2.AddComponentParameter(31, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Error));
                        __builder2.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            // Depth 0 gets a fixed label; deeper entries include their level, so
                            // the third nested exception reads level 3.
                            __builder3.AddContent(33, ex.Depth == 0 ? "Основная ошибка: " : $"Внутреннее исключение (уровень {ex.Depth}): ");
                            __builder3.AddMarkupContent(34, "\n                            ");
                            __builder3.AddContent(35, ex.Exception.GetType().Name);
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(36, "\n\n                        ");
                        __builder2.OpenComponent<global::MudBlazor.MudText>(37);
                        __builder2.AddComponentParameter(38, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                        __builder2.AddComponentParameter(39, "Style", "font-weight: 600; margin: 0.5rem 0;");
                        __builder2.AddAttribute(40, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.AddContent(41, ex.Exception.Message);
                        }
                        ));
                        __builder2.CloseComponent();
                        
                        // Exceptions that were never thrown have no stack trace, so the
                        // collapsible section is left out for them entirely.
                        if (!string.IsNullOrEmpty(ex.Exception.StackTrace))
                        {
                            __builder2.OpenElement(42, "details");
                            // Only the root's trace starts expanded; inner traces start collapsed
                            // to keep the panel short.
                            __builder2.AddAttribute(43, "open", ex.Depth == 0);
                            __builder2.AddMarkupContent(44, "<summary style=\"cursor: pointer; color: #666; margin-bottom: 0.25rem;\">\n                                    Stack Trace (нажмите для сворачивания)\n                                </summary>\n                                ");
                            __builder2.OpenElement(45, "pre");
                            __builder2.AddAttribute(46, "class", "stack-trace");
                            __builder2.AddContent(47, FormatStackTrace(ex.Exception));
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                        
                        // The AggregateException's children also follow as their own entries at
                        // the next depth; this line only adds their count.
                        if (ex.Exception is AggregateException aggEx)
                        {
                            __builder2.OpenComponent<global::MudBlazor.MudText>(48);
                            __builder2.AddComponentParameter(49, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Warning));
                            __builder2.AddComponentParameter(50, "Style", "margin-top: 0.5rem;");
                            __builder2.AddAttribute(51, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                                __builder3.AddMarkupContent(52, "\n                                ⚡ AggregateException содержит ");
                                __builder3.AddContent(53, aggEx.InnerExceptions.Count);
                                __builder3.AddMarkupContent(54, " внутренних исключений\n                            ");
                            }
                            ));
                            __builder2.CloseComponent();
                        }
                        
                        __builder2.CloseElement();
                    }
                }
                
                __builder2.OpenComponent<global::MudBlazor.MudText>(55);
                __builder2.AddComponentParameter(56, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
                __builder2.AddComponentParameter(57, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body2));
                __builder2.AddComponentParameter(58, "Style", "margin-top: 1rem;");
                __builder2.AddAttribute(59, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(60, "\n                ©ErrorBoundary\n            ");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Creates the logger once per component instance; the factory is injected before OnInitialized
    /// runs.
    /// </summary>
    protected override void OnInitialized()
    {
        _logger = loggerFactory?.CreateLogger<ConsoleErrorBoundary>();
    }

    protected override Task OnErrorAsync(Exception ex)
    {
        // Materialised with ToList so the stored tree does not re-run the lazy iterator each time
        // it is read.
        _exceptionTree = GetExceptionTree(ex, 0).ToList();
        var context = FormatFullException(ex);
        _logger?.LogError("ErrorBoundary catch error:\n" + context);
        try
        {
            // The path depends on the process's working directory, not the application folder.
            var logPath = Path.Combine(Directory.GetCurrentDirectory(), "ErrorLog.txt");
            // Each entry is a local timestamp line, the formatted chain, then a line of 80 dashes
            // separating it from the next entry.
            File.AppendAllText(logPath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}\n{context}\n{new string('-', 80)}\n");
        }
        catch { }

        // Called last so the custom logging runs before the base boundary's own error handling.
        return base.OnErrorAsync(ex);
    }

    /// <summary>
    /// Declared without override, so it hides the base Recover; callers holding the base type reach
    /// only the base method, while the reset button binds to this one.
    /// </summary>
    public void Recover()
    {
        _exceptionTree.Clear();
        base.Recover();
    }

    /// <summary>
    /// Builds the plain-text form used for both the logger and the log file: one block per
    /// flattened exception, with its type name, message and a filtered stack trace, separated by
    /// blank lines.
    /// </summary>
    private string FormatFullException(Exception ex)
    {
        var sb = new StringBuilder();
        var exceptions = GetExceptionTree(ex, 0).ToList();

        foreach (var exInfo in exceptions)
        {
            sb.AppendLine($"{(exInfo.Depth == 0 ? "→" : "↳")} [{exInfo.Exception.GetType().Name}] {exInfo.Exception.Message}");

            if (!string.IsNullOrEmpty(exInfo.Exception.StackTrace))
            {
                // Lines mentioning Microsoft.AspNetCore. are dropped unless they also contain
                // YourApp, and at most the first 20 remaining lines are kept, for example 20 out
                // of 35 survivors.
                var stackTraceLines = exInfo.Exception.StackTrace
                    .Split('\n')
                    .Where(s => !s.Contains("Microsoft.AspNetCore.") || s.Contains("YourApp"))
                    .Take(20);

                foreach (var line in stackTraceLines)
                {
                    sb.AppendLine($"   {line.Trim()}");
                }
            }

            // Listed in addition to the tree entries, so each inner message of an
            // AggregateException appears both here and as its own block below.
            if (exInfo.Exception is AggregateException aggEx)
            {
                foreach (var inner in aggEx.InnerExceptions)
                {
                    sb.AppendLine($"   ⚡ Aggregate inner: {inner.Message}");
                }
            }

            sb.AppendLine();
        }

        return sb.ToString();
    }

    /// <summary>
    /// Produces the on-screen trace; unlike FormatFullException it keeps every non-blank line and
    /// filters nothing.
    /// </summary>
    private string FormatStackTrace(Exception ex)
    {
        if (string.IsNullOrEmpty(ex.StackTrace))
            return "Стек вызовов отсутствует";

        // Splitting on '\n' leaves a trailing '\r' on Windows-style traces, which the Trim below
        // removes.
        var lines = ex.StackTrace.Split('\n');
        var sb = new StringBuilder();
        foreach (var line in lines)
        {
            var trimmed = line.Trim();
            if (string.IsNullOrWhiteSpace(trimmed))
                continue;

            // Lines containing YourApp. or MyProject. get a marker prefix; all others are indented
            // three spaces so both kinds stay aligned.
            if (trimmed.Contains("YourApp.") || trimmed.Contains("MyProject."))
            {
                sb.AppendLine($"🔹 {trimmed}");
            }
            else
            {
                sb.AppendLine($"   {trimmed}");
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Lazy pre-order walk that returns each exception with its nesting depth. An
    /// InvalidOperationException wrapping an AggregateException of two exceptions yields depths 0,
    /// 1, 2, 2. A null argument yields nothing.
    /// </summary>
    private IEnumerable<ExceptionInfo> GetExceptionTree(Exception? ex, int depth = 0)
    {
        if (ex == null) yield break;

        yield return new ExceptionInfo(ex, depth);

        // AggregateException children are taken from InnerExceptions rather than InnerException,
        // which would return only the first of them; the else branch keeps that first child from
        // being visited twice.
        if (ex is AggregateException aggEx)
        {
            foreach (var inner in aggEx.InnerExceptions)
            {
                foreach (var innerInfo in GetExceptionTree(inner, depth + 1))
                {
                    yield return innerInfo;
                }
            }
        }
        else if (ex.InnerException != null)
        {
            foreach (var innerInfo in GetExceptionTree(ex.InnerException, depth + 1))
            {
                yield return innerInfo;
            }
        }
    }

    /// <summary>
    /// Immutable pair of an exception and its depth in the flattened chain, where 0 is the
    /// exception the boundary caught.
    /// </summary>
    private class ExceptionInfo
    {
        public Exception Exception { get; }
        public int Depth { get; }

        public ExceptionInfo(Exception exception, int depth)
        {
            Exception = exception;
            Depth = depth;
        }
    }
}
