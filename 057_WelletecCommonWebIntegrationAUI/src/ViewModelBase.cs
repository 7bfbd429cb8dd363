/*
 * Gives view models a list of the commands they create, so that a property change can make every
 * listed command re-check whether it may execute.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Welletec.Common.Web.Integration.AUI
{
    using Welletec.Avalonia;

    internal class ViewModelBase : ValidatableObservableObject
    {
        /// <summary>
        /// Holds each command made through CreateCommand; nothing removes entries, so they stay for
        /// the view model's lifetime.
        /// </summary>
        private readonly List<RelayCommand> _Commands = new List<RelayCommand>();

        [NotNull]
        protected RelayCommand CreateCommand([NotNull] System.Action<object> execute, System.Predicate<object> canExecute)
        {
            var relayCommand = new RelayCommand(execute, canExecute);
            _Commands.Add(relayCommand);

            return relayCommand;
        }

        protected void UpdateCommands()
        {
            _Commands.ForEach(item => item.RaiseCanExecuteChanged());
        }

        protected bool SetFieldAndUpdateCommands<T>(ref T field, T value, [NotNull, CallerMemberName] string propertyName = "")
        {
            var res = SetField(ref field, value, propertyName);
            // Skipped when SetField returns false, so assignments it rejects raise no command
            // updates.
            if (res)
                UpdateCommands();
            return res;
        }
    }
}
