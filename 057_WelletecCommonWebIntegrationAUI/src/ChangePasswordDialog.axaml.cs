/*
 * Shows a password-change window bound to a view model built from the authentication manager's
 * server address and the session id. The window closes with true when the view model completes or
 * authentication changes, and with false when the view model's countdown timer elapses. All three
 * subscriptions are removed when the window closes.
 */
using System;
using System.CodeDom.Compiler;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Welletec.Avalonia;
using Welletec.Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Welletec.Avalonia.MarkupExtensions;

namespace Welletec.Common.Web.Integration.AUI
{
    public partial class ChangePasswordDialog : CustomWindow
    {
        public ChangePasswordDialog(AuthenticationManager authenticationManager, Guid sessionId)
        {
            InitializeComponent();
            _AuthenticationManager = authenticationManager;
            _ViewModel = new ChangePasswordViewModel(authenticationManager.CommonServerAddress, sessionId);
            _ViewModel.Completed += OnCompleted;
            _ViewModel.CountdownTimerElapsed += OnCountdownTimerElapsed;
            // Subscribing to the longer-lived manager keeps a reference to this window until
            // OnClosed removes it.
            authenticationManager.AuthenticationChanged += OnAuthenticationChanged;
            DataContext = _ViewModel;
            Closed += OnClosed;
        }

        #region Properties

        /// <summary>
        /// Reads through to the view model, so it stays readable after the window has closed.
        /// </summary>
        public string NewPassword => _ViewModel.NewPassword;

        #endregion

        #region Event handlers

        private void OnClosed(object? sender, EventArgs args)
        {
            _ViewModel.Completed -= OnCompleted;
            _ViewModel.CountdownTimerElapsed -= OnCountdownTimerElapsed;
            _AuthenticationManager.AuthenticationChanged -= OnAuthenticationChanged;
        }

        private void OnAuthenticationChanged(object? sender, EventArgs args)
        {
            // Invoke runs Close on the UI thread, whichever thread raises the event.
            Dispatcher.UIThread.Invoke(() => Close(true));
        }

        private void OnCompleted(object? sender, EventArgs args)
        {
            Dispatcher.UIThread.Invoke(() => Close(true));
        }

        private void OnCountdownTimerElapsed(object? sender, EventArgs args)
        {
            // A false result separates a timed-out dialog from a completed one.
            Dispatcher.UIThread.Invoke(() => Close(false));
        }

        #endregion

        #region Fields

        private readonly AuthenticationManager _AuthenticationManager;
        private readonly ChangePasswordViewModel _ViewModel;

        #endregion
    }
}
