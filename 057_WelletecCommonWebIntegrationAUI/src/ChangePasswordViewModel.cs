using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Integration.AUI
{
    /// <summary>
    /// New password for an expired one: sent to /api/auth/change-password within the 60 seconds the
    /// server keeps the password change session.
    /// </summary>
    internal class ChangePasswordViewModel : ViewModelBase
    {
        private static readonly TimeSpan _SessionDuration = TimeSpan.FromSeconds(60);

        private readonly AuthenticationClient _Client;
        private readonly Guid _SessionId;
        private readonly DeadlineTimer _Timer;
        private string _NewPassword = string.Empty;
        private string _ConfirmPassword = string.Empty;
        private string _LastErrorMessage = string.Empty;
        private DialogState _State = DialogState.Normal;
        private int _SecondsLeft;

        public ChangePasswordViewModel(string commonServerAddress, Guid sessionId)
        {
            _Client = new AuthenticationClient(new HttpClient { BaseAddress = new Uri(commonServerAddress) });
            _SessionId = sessionId;
            ChangePasswordCommand = CreateCommand(async _ => await ChangePasswordAsync(), _ => State == DialogState.Normal);
            _Timer = new DeadlineTimer(DateTime.UtcNow + _SessionDuration, seconds => SecondsLeft = seconds,
                () => CountdownTimerElapsed?.Invoke(this, EventArgs.Empty));
            _SecondsLeft = _Timer.SecondsLeft;
        }

        public event EventHandler Completed;

        public event EventHandler CountdownTimerElapsed;

        public Welletec.Avalonia.RelayCommand ChangePasswordCommand { get; }

        public string NewPassword { get => _NewPassword; set => SetField(ref _NewPassword, value); }

        public string ConfirmPassword { get => _ConfirmPassword; set => SetField(ref _ConfirmPassword, value); }

        public string LastErrorMessage { get => _LastErrorMessage; set => SetField(ref _LastErrorMessage, value); }

        public DialogState State { get => _State; set => SetFieldAndUpdateCommands(ref _State, value); }

        public int SecondsLeft { get => _SecondsLeft; private set => SetField(ref _SecondsLeft, value); }

        public async Task ChangePasswordAsync()
        {
            if (string.IsNullOrEmpty(NewPassword))
            {
                LastErrorMessage = Resources.PasswordNotSpecified;
                return;
            }
            if (NewPassword != ConfirmPassword)
            {
                LastErrorMessage = Resources.PasswordsDoNotMatch;
                return;
            }

            LastErrorMessage = string.Empty;
            State = DialogState.Busy;
            try
            {
                switch (await _Client.ChangePasswordAsync(new AuthChangePasswordRequestDto { SessionId = _SessionId, NewPassword = NewPassword }))
                {
                    case null:
                        _Timer.Stop();
                        Completed?.Invoke(this, EventArgs.Empty);
                        break;
                    case AuthErrorDto error:
                        LastErrorMessage = error.ErrorDescription ?? error.Error;
                        break;
                    case ProblemDetailsDto problem:
                        LastErrorMessage = problem.Errors is null ? problem.Title : string.Join(System.Environment.NewLine, problem.Errors.SelectMany(item => item.Value));
                        break;
                }
            }
            catch (Exception e)
            {
                LastErrorMessage = e.Message;
            }
            finally
            {
                State = DialogState.Normal;
            }
        }
    }
}
