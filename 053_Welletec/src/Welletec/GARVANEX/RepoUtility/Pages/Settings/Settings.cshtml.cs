/*
 * Serves a settings page with three views: users, repositories and service settings, picked by a
 * view string. Every handler first calls the overridden GetMemoryData. It reloads repositories and
 * users for the current user, resolves the view from the request or the user's stored SettingView,
 * and sets State to match. Handlers that need an add, create or edit state must assign State after
 * that call, or it is overwritten. Changes go through IMemoryData or ServiceSettings, and then an
 * InfoCommand describing the change is passed to RepoUtilityDriver. Saving service settings
 * persists them and asks RUCommonFunc to restart the service.
 */
using Welletec.GARVANEX.RepoUtility.Models.Commands;
using Welletec.GARVANEX.RepoUtility.Models;
using Welletec.GARVANEX.RepoUtility.Pages.Settings.PartialView;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.AspNetCore.Mvc;
using WebApplicationRazor.Models;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.RepoUtility.Pages.Settings
{
    public class SettingsModel : BasePageModel
    {
        private ILogger<SettingsModel> _logger;
        /// <summary>
        /// Set to true after a successful settings save in OnPostSetSetting.
        /// </summary>
        private bool _serviceSettingIsSave;
        private RepositoryModel? _selectedRepository;

        private RepoUtilityDriver _repoDriver;
        /// <summary>
        /// Repository shown in the create or edit form. The setter disposes the previously held
        /// instance before storing the new one.
        /// </summary>
        public RepositoryModel? SelectedRepository
        {
            get { return _selectedRepository; }
            set
            {
                _selectedRepository?.Dispose();
                _selectedRepository = value;
            }
        }
        /// <summary>
        /// Validation and storage errors are appended here, each ending with a space, so several
        /// messages can show together.
        /// </summary>
        public string LastError { get; set; } = string.Empty;

        public PageState State { get; set; } = PageState.UserView;

        /// <summary>
        /// Refilled on every GetMemoryData call with the repositories visible to the current user.
        /// </summary>
        public List<RepositoryModel>? Repositoryes { get; set; } = new List<RepositoryModel>();
        public List<UserModel> Users { get; set; } = new List<UserModel>();
        public ServiceSettings ServiceSettings { get; set; }
        /// <summary>
        /// Assigned only when the resolved view is "setting"; in the other views it stays unset.
        /// </summary>
        public _ServiceSettingsViewModel ServiceSettingsViewModel { get; set; } = null!;

        /// <summary>
        /// Requested view: "setting", "repo" or anything else, which falls back to the user view.
        /// An empty value makes GetMemoryData use the user's saved choice.
        /// </summary>
        private string _view = string.Empty;


        public SettingsModel(IMemoryData memoryData, ServiceSettings serviceSettings, ILoggerFactory loggerFactory, RepoUtilityDriver repoUtilityDriver) : base(loggerFactory, memoryData)  
        {
            _logger = loggerFactory.CreateLogger<SettingsModel>();
            ServiceSettings = serviceSettings;
            _repoDriver = repoUtilityDriver;
        }
        /// <summary>
        /// A redirect back here without a view parameter keeps ErrorMessage, so the result of a
        /// save can be displayed. Only an explicit view=setting clears it together with the
        /// RestoreMessage extension data.
        /// </summary>
        public async Task<IActionResult> OnGet(string view)
        {
            _view = view;
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            if (_view == "setting")
            {
                ServiceSettings.ErrorMessage = string.Empty;
                ServiceSettings.SetExtensionData("RestoreMessage", "");
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            return Page();
        }

        /// <summary>
        /// Applies the submitted service settings, saves them and schedules a service restart. It
        /// then redirects, so the page is rebuilt by OnGet from the user's stored view.
        /// </summary>
        public async Task<IActionResult> OnPostSetSetting(_ServiceSettingsViewModel settingsModel)
        {
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }            
            if (settingsModel.UseHttps == YesNo.Yes)
            {
                // HTTPS is on but there is neither a newly uploaded certificate nor a stored path,
                // so a default certificate is generated and a warning is left in ErrorMessage.
                if (string.IsNullOrEmpty(settingsModel.FileCerteficate?.FileName) && string.IsNullOrEmpty(ServiceSettings.CertFilePath))
                {
                    ServiceSettings.ErrorMessage = "Включено использование HTTPS, но не выбран файл сертификата. Сертефикат будет сгенерирован по умолчанию.";
                    ServiceSettings.GenerateCertificate();
                }

                // Deleting the certificate while HTTPS stays on is refused unless a replacement
                // file is uploaded in the same request. Nothing is saved and the handler redirects
                // with IsSettingSaved false.
                if (settingsModel.FileCerteficateDelete)
                {
                    if (string.IsNullOrEmpty(settingsModel.FileCerteficate?.FileName))
                    {
                        ServiceSettings.ErrorMessage = "Попытка удалить сертификат использующийся для установки HTTPS подключения. Настройки не сохранены";
                        ServiceSettings.IsSettingSaved = false;
                        GetMemoryData();
                        return Redirect("Settings");
                    }
                }
            }
            // An uploaded file takes priority over the delete flag, so uploading and ticking
            // delete together keeps the new certificate.
            if (settingsModel.FileCerteficate != null)
            {
                ServiceSettings.CertFilePath = ServiceSettings.SaveCertificateFile(settingsModel.FileCerteficate.FileName, settingsModel.FileCerteficate.OpenReadStream());
            }
            else if (settingsModel.FileCerteficateDelete)
            {
                ServiceSettings.CertFilePath = string.Empty;
            }
            if (settingsModel.FileCerteficateKey != null)
            {
                ServiceSettings.CertFileKeyPath = ServiceSettings.SaveCertificateFile(settingsModel.FileCerteficateKey.FileName, settingsModel.FileCerteficateKey.OpenReadStream());

            }
            else if (settingsModel.FileCerteficateKeyDelete)
            {
                ServiceSettings.CertFileKeyPath = string.Empty;
            }
            

            ServiceSettings.UploadPath = settingsModel.UploadPath;
            ServiceSettings.ExpireTimeSpan = settingsModel.ExpireTimeSpan;
            // ServiceSettings stores flags as "yes"/"no" strings and ports as text, so the form's
            // enum and numeric values are converted here.
            ServiceSettings.UseCORS = settingsModel.UseCORS == YesNo.Yes ? "yes" : "no";
            ServiceSettings.PortHTTP = settingsModel.HttpPort.ToString();
            ServiceSettings.UseHTTPS = settingsModel.UseHttps == YesNo.Yes ? "yes" : "no";
            ServiceSettings.PortHTTPS = settingsModel.HttpsPort.ToString();
            ServiceSettings.CertFilePass = settingsModel.CertPass;

            // Appended with += so the earlier default-certificate warning, if any, stays in front
            // of the saved notice.
            ServiceSettings.ErrorMessage += " Настройки сохранены, служба будет перезапущена!";

            ServiceSettings.Save(_user);

            _serviceSettingIsSave = true;
            GetMemoryData();
            // Value handed to RUCommonFunc.RestartService as the restart delay.
            int time = 5000;
            _logger?.LogWarning("Настройки были изменены пользователем {}! Служба будет перезапущена.", _user?.ToString());
            RUCommonFunc.RestartService(time);
            return Redirect("Settings");
        }

        /// <summary>
        /// Adds or updates a user after validation. On failure the form stays in the add state with
        /// LastError filled.
        /// </summary>
        public async Task<IActionResult> OnPostAddUserAsync(UserModel user)
        {
            _view = "user";

            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            if (UserValidate(user))
            {
                await _memoryData.UserManager.AddOrUpdateUserAsync(user);
                // Records the action through the repository driver. ExtensionData marks the
                // message kind: "warning_add" for additions and changes, "warning_info" for
                // deletions.
                InfoCommand command = new InfoCommand(null, _user)
                {
                    MessInComplite = _user.Name + " Добавил нового пользователя: " + user.Name + ".",
                    ExtensionData = "warning_add",
                };
                _repoDriver.CommandExecution(command);
                // Reloads so the Users list includes the new entry before the page renders.
                GetMemoryData();

                State = PageState.UserView;

            }
            else
            {
                State = PageState.UserAdd;
            }
            return Page();
        }
        public async Task<IActionResult> OnGetAddUserAsync()
        {
            _view = "user";
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            // The add-user state also resets SelectedRepository, which disposes any previous
            // instance.
            SelectedRepository = new RepositoryModel();
            State = PageState.UserAdd;
            return Page();
        }

        public async Task<IActionResult> OnPostUserDeleteAsync(string login)
        {
            _view = "user";
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            // Compares the current user's UserKey with the submitted login, so a user cannot
            // remove their own account. The refusal is reported through LastError.
            if (_user.UserKey != login)
            {
                await _memoryData.UserManager.RemoveUserAsync(login);
                InfoCommand command = new InfoCommand(null,_user)
                {
                    MessInComplite = _user.Name + " удалил пользователя: " + login + ".",
                    ExtensionData = "warning_info",
                };

                _repoDriver.CommandExecution(command);

            }
            else
            {
                LastError += "Нельзя удалить себя! ";
            }

            State = PageState.UserView;
            // Called again after the removal so Users reflects the deletion.
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            return Page();
        }

        public async Task<IActionResult> OnPostDeleteAsync(int id)
        {
            _view = "repo";
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            // Looked up before removal so the log message can still name the repository. If it is
            // not found, the name and path in the message are empty.
            var repo = _memoryData.GetRepository(id, _userId);
            await _memoryData.RemoveRepositoryAsync(id, _userId);
            State = PageState.RepoView;
            var command = new InfoCommand(null,_user)
            {
                MessInComplite = $"{_user.Name} удалил репозиторий. Имя: {repo?.Name}, Путь: {repo?.Path}.",
                ExtensionData = "warning_info",
            };
            _repoDriver.CommandExecution(command);
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            return Page();
        }

        public async Task<IActionResult> OnGetEditAsync(int id)
        {
            _view = "user";
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            // When no repository matches the id, the handler returns early and the state stays the
            // one GetMemoryData chose for the "user" view.
            SelectedRepository = _memoryData.GetRepository(id, _userId);
            if (SelectedRepository == null)
            {
                return Page();
            }
            State = PageState.RepoEdit;
            return Page();
        }

        /// <summary>
        /// Updates an existing repository from the edit form. An empty pass keeps the stored
        /// password, otherwise the new one is set.
        /// </summary>
        public async Task<IActionResult> OnPostEditAsync(RepositoryModel repository, string pass)
        {
            _view = "repo";
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            bool valid = true;

            valid = RepoValidate(repository, pass);

            // The stored instance is modified rather than the posted one. An id not visible to
            // this user makes the edit invalid without adding a message.
            var repo = _memoryData.GetRepository(repository.Id, _userId);
            if (repo == null)
            { valid = false; }
            if (valid)
            {
                (string oldName, string oldPath) oldData = new(repo.Name, repo.Path);

                repo.Login = repository.Login;
                repo.Path = repository.Path;
                repo.Name = repository.Name;
                if (!string.IsNullOrEmpty(pass))
                {
                    repo.SetPassword(pass);
                }

                // Cleared before saving the updated repository.
                repo.IsLoadingData = false;
                if (!await _memoryData.UpdateRepositoryAsync(repo, _userId))
                {
                    LastError = _memoryData.GetLastErrorMessage(_userId);
                    // On a storage failure the form is redisplayed with the submitted values and
                    // the error text from IMemoryData.
                    SelectedRepository = repository;
                    State = PageState.RepoEdit;
                }
                else
                {
                    GetMemoryData();
                    string messin = "";
                    if(oldData.oldName != repo.Name)
                    {
                        messin += $"Имя: {oldData.oldName} => {repo.Name} " ;
                    }
                    if(oldData.oldPath != repo.Path)
                    {
                        messin += "Путь: " + oldData.oldPath + " => " + repo.Path;
                    }
                    InfoCommand command = new InfoCommand(null, _user)
                    {
                        MessInComplite = _user.Name + " изменил репозиторий: " + messin + ".",
                        ExtensionData = "warning_add",
                    };
                    _repoDriver.CommandExecution( command);
                }
            }
            else
            {
                SelectedRepository = repository;
                State = PageState.RepoEdit;
            }

            return Page();
        }

        public async Task<IActionResult> OnGetCreateAsync()
        {
            _view = "repo";
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            SelectedRepository = new RepositoryModel();
            State = PageState.RepoCreate;
            return Page();
        }

        /// <summary>
        /// Creates a repository. The password is set on the model only after validation passes,
        /// then the model is stored through IMemoryData.
        /// </summary>
        public async Task<IActionResult> OnPostCreateAsync(RepositoryModel repository, string pass)
        {
            _view = "repo";
            if (!GetMemoryData())
            {
                return RedirectToPage("/Login", "Logout");
            }
            bool valid = true;

            valid = RepoValidate(repository, pass);

            if (valid)
            {
                repository.SetPassword(pass);

                if (!await _memoryData.AddRepositoryAsync(repository, _userId))
                {
                    
                    LastError = _memoryData.GetLastErrorMessage(_userId);
                    SelectedRepository = repository;
                    State = PageState.RepoCreate;
                }
                else
                {
                    GetMemoryData();
                    InfoCommand command = new InfoCommand(null, _user)
                    {
                        MessInComplite = $"{_user.Name} добавил репозиторий: Имя: {repository.Name}, Путь: {repository.Path}.",
                        ExtensionData = "warning_add",
                    };
                    _repoDriver.CommandExecution(command);
                }

            }
            else
            {
                SelectedRepository = repository;
                State = PageState.RepoCreate;
            }

            return Page();
        }

        /// <summary>
        /// The path is always required. Login and password are required only when
        /// Program.RepoAuthentication is on. Each failure adds its own message, so all problems are
        /// reported at once.
        /// </summary>
        private bool RepoValidate(RepositoryModel repository, string pass)
        {
            bool valid = true;
            if (string.IsNullOrEmpty(repository.Path))
            {
                valid = false;
                LastError += "Путь к сетевой папке обязателен! ";
            }
            if (Program.RepoAuthentication)
            {
                if (string.IsNullOrEmpty(repository.Login))
                {
                    valid = false;
                    LastError += "Логин для доступа к сетевой папке обязателен! ";
                }
                if (string.IsNullOrEmpty(pass))
                {
                    valid = false;
                    LastError += "Пароль для доступа к сетевой папке обязателен! ";
                }

            }
            return valid;
        }

        /// <summary>
        /// Only a null Login fails. An empty string passes this check.
        /// </summary>
        private bool UserValidate(UserModel user)
        {
            bool valid = true;
            if (user.Login == null)
            {
                valid = false;
                LastError += "Логин не может быть пустой! ";
            }

            return valid;
        }

        /// <summary>
        /// Returns the base result, but reloads repositories and users even when it is false. A
        /// non-empty _view is written to the user's SettingView and saved through UpdateUser, so
        /// the next request without a view reopens the same tab.
        /// </summary>
        protected override bool GetMemoryData()
        {
            var v =  base.GetMemoryData();
            Repositoryes = _memoryData.GetRepositories(_userId);
            // Users are sorted by Login for display.
            Users = _memoryData.GetAllowedUsers(_userId).OrderBy(u => u.Login).ToList();
            if (string.IsNullOrEmpty(_view))
            {
                // With no view in the request, the user's last saved view is used, or "user" if
                // none is stored.
                _view = !string.IsNullOrEmpty(_user?.SettingView) ? _user.SettingView : "user";
            }
            else
            {

                if(_user != null) 
                {
                    _user.SettingView = _view;
                    _memoryData.UpdateUser(_user, _user.ID);
                }
            }

            // Sets the default State for the resolved view. Handlers that need RepoEdit,
            // RepoCreate or UserAdd set it after this method returns.
            switch (_view)
            {
                case "setting":
                    State = PageState.ServiceSetting;
                    ServiceSettingsViewModel = new _ServiceSettingsViewModel(ServiceSettings);
                    break;
                case "repo":
                    State = PageState.RepoView;
                    break;
                default:
                    State = PageState.UserView;
                    break;
            }
            return v;
        }
    }
}
