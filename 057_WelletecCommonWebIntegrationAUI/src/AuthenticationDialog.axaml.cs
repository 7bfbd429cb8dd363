/*
 * Shows the authentication view model in a window tied to an AuthenticationManager: the view model
 * is initialized when the window loads and deinitialized when it closes, and the window closes
 * itself with result true when the manager reports an authentication change.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Welletec.Avalonia.Controls;
using System.Threading;
using static Welletec.Avalonia.Dialogs.MessageDialog;
using Avalonia.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Common.Web.Integration.AUI
    {
    public partial class AuthenticationDialog: CustomWindow
        {
        #region Fields

        private readonly AuthenticationViewModel _ViewModel;
        private readonly AuthenticationManager _AuthenticationManager;

        #endregion


        #region Constructors

        public AuthenticationDialog(AuthenticationManager authenticationManager)
            {
            InitializeComponent();

            _AuthenticationManager = authenticationManager;

            _ViewModel = new AuthenticationViewModel(authenticationManager);

            _AuthenticationManager.AuthenticationChanged += OnAuthenticationChanged;
            
            DataContext = _ViewModel;
            Loaded += OnLoaded;
            Closed += OnClosed;
            }

        private async void OnLoaded(object sender, global::Avalonia.Interactivity.RoutedEventArgs args)
            {
            // Owner is assigned before InitializeAsync so it is already set during initialization.
            _ViewModel.Owner = this;
            await _ViewModel.InitializeAsync(CancellationToken.None);
            }

        private async void OnClosed(object sender, System.EventArgs args)
            {
            await _ViewModel.DeinitializeAsync(CancellationToken.None);

            // Removing the handler lets the manager drop its reference to this closed window; it
            // runs only after deinitialization completes.
            _AuthenticationManager.AuthenticationChanged -= OnAuthenticationChanged;
            }


        private void OnAuthenticationChanged(object sender, System.EventArgs args)
            {
            // Close must run on the UI thread; Invoke runs it there synchronously, whichever
            // thread raised the event.
            Dispatcher.UIThread.Invoke(() =>
            {
            Close(true);
            });
            }
        #endregion
        }
    }
