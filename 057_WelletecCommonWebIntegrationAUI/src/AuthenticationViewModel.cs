using System.IO;
using System.Text.Json;
using Avalonia.Controls;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Integration.AUI
{
    /// <summary>
    /// Sign-in form: products kit, user name and password. The last kit and user name are kept in
    /// AuthenticationDialog.json of the user's application data folder.
    /// </summary>
    internal class AuthenticationViewModel : ViewModelBase
    {
        private readonly AuthenticationManager _AuthenticationManager;
        private List<ProductsKitDto> _ProductsKits = new();
        private ProductsKitDto _ProductsKit;
        private string _Login = string.Empty;
        private string _Password = string.Empty;
        private string _LastErrorMessage = string.Empty;
        private DialogState _State = DialogState.Initializing;

        public AuthenticationViewModel(AuthenticationManager authenticationManager)
        {
            _AuthenticationManager = authenticationManager;
            AuthenticateCommand = CreateCommand(async _ => await AuthenticateAsync(), _ => State == DialogState.Normal);
        }

        internal static string ConfigPath { get; set; } = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Welletec", "AuthenticationDialog.json");

        /// <summary>The window the follow-up dialogs (password change, certificate registration) are shown over.</summary>
        internal Window Owner { get; set; }

        public Welletec.Avalonia.RelayCommand AuthenticateCommand { get; }

        public List<ProductsKitDto> ProductsKits { get => _ProductsKits; private set => SetField(ref _ProductsKits, value); }

        public ProductsKitDto ProductsKit { get => _ProductsKit; set => SetField(ref _ProductsKit, value); }

        public string Login { get => _Login; set => SetField(ref _Login, value); }

        public string Password { get => _Password; set => SetField(ref _Password, value); }

        public string LastErrorMessage { get => _LastErrorMessage; set => SetField(ref _LastErrorMessage, value); }

        public DialogState State { get => _State; set => SetFieldAndUpdateCommands(ref _State, value); }

        public async Task InitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                ProductsKits = await _AuthenticationManager.GetProductsKitsAsync(cancellationToken);
                var config = ReadConfig();
                ProductsKit = ProductsKits.FirstOrDefault(item => item.Id.ToString() == config.ProductsKitId) ?? ProductsKits.FirstOrDefault();
                Login = config.UserName;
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

        public Task DeinitializeAsync(CancellationToken cancellationToken)
        {
            var config = new AuthenticationDialogConfigDto { ProductsKitId = ProductsKit?.Id.ToString() ?? string.Empty, UserName = Login ?? string.Empty };
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath)!);
            return File.WriteAllTextAsync(ConfigPath, JsonSerializer.Serialize(config), cancellationToken);
        }

        public async Task AuthenticateAsync()
        {
            if (ProductsKit is null)
            {
                LastErrorMessage = Resources.ProductsKitNotSelected;
                return;
            }
            if (string.IsNullOrWhiteSpace(Login))
            {
                LastErrorMessage = Resources.UserNameNotSpecified;
                return;
            }

            LastErrorMessage = string.Empty;
            State = DialogState.Busy;
            try
            {
                var request = new AuthRequestDto { Login = Login, Password = Password, IsEncrypted = false, ProductsKitId = ProductsKit.Id };
                var result = await _AuthenticationManager.AuthenticateAsync(request, CancellationToken.None);
                switch (result.Request)
                {
                    case AuthNewPasswordRequestDto newPasswordRequest:
                        var changePasswordDialog = new ChangePasswordDialog(_AuthenticationManager, newPasswordRequest.SessionId);
                        if (await changePasswordDialog.ShowDialog<bool>(Owner))
                        {
                            Password = changePasswordDialog.NewPassword;
                            State = DialogState.Normal;
                            await AuthenticateAsync();
                            return;
                        }
                        LastErrorMessage = Integration.Resources.AuthenticationCancelled;
                        break;
                    case Auth2RegistrationRequestDto registrationRequest:
                        var registrationDialog = new SecondFactorRegistrationDialog(_AuthenticationManager, request, registrationRequest);
                        if (!await registrationDialog.ShowDialog<bool>(Owner))
                            LastErrorMessage = Integration.Resources.AuthenticationCancelled;
                        break;
                    default:
                        if (result.Status != AuthenticationResultStatus.Success)
                            LastErrorMessage = result.ErrorMessage;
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

        private static AuthenticationDialogConfigDto ReadConfig()
        {
            try
            {
                return File.Exists(ConfigPath)
                    ? JsonSerializer.Deserialize<AuthenticationDialogConfigDto>(File.ReadAllText(ConfigPath)) ?? new()
                    : new();
            }
            catch (JsonException)
            {
                return new();
            }
        }
    }
}
