/*
 * Blazor component for entering script arguments. It keeps a list of argument entries that starts
 * with two blanks and grows by one on each AddArgument call. It reports back to its parent only
 * through the OnClickOK and OnClickCancel callbacks, which Submit and Cancel invoke.
 */
namespace Welletec.GARVANEX.Console.Components
{
    using Welletec.GARVANEX.Console.ConsoleCommon;
    using Microsoft.AspNetCore.Components;

    /// <summary>
    /// Аргументы скрипта.
    /// </summary>
    public partial class ScriptArguments : ComponentBase
    {
        private CustomValidation validation;

        /// <summary>
        /// Аргументы скрипта.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnClickOK { get; set; }

        /// <summary>
        /// Нажатие на кнопку отмены.
        /// </summary>
        [Parameter]
        public EventCallback OnClickCancel { get; set; }

        private void Submit()
        {
            string arguments = "";
            OnClickOK.InvokeAsync(arguments);
        }

        private void Cancel()
        {
            OnClickCancel.InvokeAsync();
        }

        /// <summary>
        /// Список аргументов.
        /// </summary>
        private List<Argument> args { get; set; } = new List<Argument>();

        /// <summary>
        /// Навигация.
        /// </summary>
        [Inject]
        private NavigationManager navigation { get; set; } = null!;

        /// <summary>
        /// Runs once, before the first render, so the form opens with two blank argument entries.
        /// </summary>
        protected override void OnInitialized()
        {
            // Добавляем начальные пустые аргументы
            args.Add(new Argument());
            args.Add(new Argument());
        }

        /// <summary>
        /// Appends one blank entry, which appears on the next render of the markup that reads args.
        /// </summary>
        private void AddArgument()
        {
            args.Add(new Argument());
        }
    }
}
