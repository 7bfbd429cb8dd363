/*
 * Hosts second-factor registration in a window: a view model built from the authentication manager
 * and both requests becomes the data context, and certificates are read once the window has
 * loaded. The window closes with true when the manager reports an authentication change, or with
 * false when the view model's countdown elapses.
 */
using System;

using Avalonia.Interactivity;
using Avalonia.Threading;

using Welletec.Avalonia;
using Welletec.Avalonia.Controls;
using Welletec.Avalonia.Dialogs;
using Welletec.Common.Web.DataModels;



namespace Welletec.Common.Web.Integration.AUI;



public partial class SecondFactorRegistrationDialog : CustomWindow
{
    private readonly AuthenticationManager _AuthenticationManager;

    private readonly SecondFactorRegistrationViewModel _ViewModel;



    public SecondFactorRegistrationDialog(AuthenticationManager authenticationManager, AuthRequestDto authRequest, Auth2RegistrationRequestDto auth2Request)
    {
        InitializeComponent();

        _AuthenticationManager = authenticationManager;
        _ViewModel = new SecondFactorRegistrationViewModel(authenticationManager, authRequest, auth2Request);
        _ViewModel.CountdownTimerElapsed += OnCountdownTimerElapsed;
        // The manager outlives this window, so OnClosed removes this handler; otherwise the
        // manager would keep a reference to the closed window and keep calling it.
        authenticationManager.AuthenticationChanged += OnAuthenticationChanged;

        DataContext = _ViewModel;
        Loaded += OnLoaded;
        Closed += OnClosed;
    }


    private async void OnLoaded(object? sender, RoutedEventArgs args)
    {
        await _ViewModel.ReadCertificatesAsync();
    }


    private void OnClosed(object? sender, EventArgs args)
    {
        _AuthenticationManager.AuthenticationChanged -= OnAuthenticationChanged;
    }


    private void OnAuthenticationChanged(object? sender, EventArgs args)
    {
        // Invoke runs Close on the UI thread, whichever thread raised the event.
        Dispatcher.UIThread.Invoke(() => Close(true));
    }


    private void OnCountdownTimerElapsed(object? sender, EventArgs args)
    {
        Dispatcher.UIThread.Invoke(() => Close(false));
    }
}
