using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// Кастомная панель с задачами.
    /// </summary>
    public partial class ScriptExpansivePanel
    {
        /// <summary>
        /// Скрипт панели.
        /// </summary>
        [Parameter]
        public RunScriptParameter? script { get; set; }

        /// <summary>
        /// Лейбл панели.
        /// </summary>
        [Parameter]
        public string? scriptLabel { get; set; }

        /// <summary>
        /// Контент панели.
        /// </summary>
        [Parameter]
        public RenderFragment? scriptContent { get; set; }
    }
}
