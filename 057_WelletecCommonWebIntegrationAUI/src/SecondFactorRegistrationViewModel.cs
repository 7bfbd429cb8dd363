using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Integration.AUI
{
    /// <summary>
    /// Choice of the GOST certificate that becomes the user's second factor; the registration is sent
    /// before the server's registration session expires.
    /// </summary>
    internal class SecondFactorRegistrationViewModel : ViewModelBase
    {
        private readonly AuthenticationManager _AuthenticationManager;
        private readonly AuthRequestDto _AuthRequest;
        private readonly Auth2RegistrationRequestDto _RegistrationRequest;
        private readonly DeadlineTimer _Timer;
        private List<CryptoProCertificate> _Certificates = new();
        private CryptoProCertificate _SelectedCertificate;
        private string _LastErrorMessage = string.Empty;
        private DialogState _State = DialogState.Initializing;
        private int _SecondsLeft;

        public SecondFactorRegistrationViewModel(AuthenticationManager authenticationManager, AuthRequestDto authRequest, Auth2RegistrationRequestDto registrationRequest)
        {
            _AuthenticationManager = authenticationManager;
            _AuthRequest = authRequest;
            _RegistrationRequest = registrationRequest;
            RegisterCommand = CreateCommand(async _ => await RegisterAsync(), _ => State == DialogState.Normal);
            _Timer = new DeadlineTimer(registrationRequest.ExpiredAt.ToUniversalTime(), seconds => SecondsLeft = seconds,
                () => CountdownTimerElapsed?.Invoke(this, EventArgs.Empty));
            _SecondsLeft = _Timer.SecondsLeft;
        }

        public event EventHandler CountdownTimerElapsed;

        public Welletec.Avalonia.RelayCommand RegisterCommand { get; }

        public List<CryptoProCertificate> Certificates { get => _Certificates; private set => SetField(ref _Certificates, value); }

        public CryptoProCertificate SelectedCertificate { get => _SelectedCertificate; set => SetField(ref _SelectedCertificate, value); }

        public string LastErrorMessage { get => _LastErrorMessage; set => SetField(ref _LastErrorMessage, value); }

        public DialogState State { get => _State; set => SetFieldAndUpdateCommands(ref _State, value); }

        public int SecondsLeft { get => _SecondsLeft; private set => SetField(ref _SecondsLeft, value); }

        public async Task ReadCertificatesAsync()
        {
            try
            {
                Certificates = await Task.Run(Client.CryptoPro.GetCertificates);
                SelectedCertificate = Certificates.FirstOrDefault();
                if (Certificates.Count == 0)
                    LastErrorMessage = Resources.NoCertificates;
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

        public async Task RegisterAsync()
        {
            if (SelectedCertificate is null)
            {
                LastErrorMessage = Resources.CertificateNotSelected;
                return;
            }

            LastErrorMessage = string.Empty;
            State = DialogState.Busy;
            try
            {
                var result = await _AuthenticationManager.RegisterSecondFactorAsync(_AuthRequest, _RegistrationRequest, SelectedCertificate);
                if (result.Status == AuthenticationResultStatus.Success)
                    _Timer.Stop();
                else
                    LastErrorMessage = result.ErrorMessage;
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
