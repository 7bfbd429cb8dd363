/*
 * A Razor page model for cookie sign-in and sign-out. GET shows the form, or sends an already
 * authenticated user to Index. The login POST passes the credentials to
 * StaticAuthenticate.Authenticate, then redirects on success or re-renders the page with its
 * error. Logout signs out of the cookie scheme and removes the user's entry from the shared
 * IMemoryData store. The constructor also inspects the configured certificate to flag a demo
 * certificate.
 */
using Welletec.GARVANEX.RepoUtility;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.Models;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Security.Principal;
using WebApplicationRazor.Models;
using Microsoft.Extensions.Logging;

namespace WebApplicationRazor.Pages;

public class LoginModel : PageModel
{
    private readonly ILogger<LoginModel> _logger;
    protected readonly ILoggerFactory _loggerFactory;

    protected readonly IMemoryData _memoryData;
    protected UserModel _user;
    private ServiceSettings _settings;

    [DllImport("advapi32.dll", EntryPoint = "LogonUser", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern bool LogonUser(String lpszUsername, String lpszDomain, String lpszPassword,
        int dwLogonType, int dwLogonProvider, out SafeTokenHandle phToken);

    [DllImport("Kernel32.dll", EntryPoint = "GetLastError")]
    private static extern int GetLastError();

    /// <summary>
    /// Only CheckCertificate sets this, and it stays false unless the certificate subject matches
    /// the demo values.
    /// </summary>
    public bool IsDemoCert { get; set; } = false;

    protected string _userId = string.Empty;
    public string UserName { get; set; } = string.Empty;
    /// <summary>
    /// These are not marked with BindProperty, so posted credentials reach the handlers through
    /// their parameters, not through these properties.
    /// </summary>
    public string Login { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string LoginErrorMessage { get; set; } = string.Empty;
    public string PasswordErrorMessage { get; set; } = string.Empty;

    public LoginModel(
        IMemoryData memoryData,
        ILoggerFactory loggerFactory,
        ServiceSettings settings)
    {
        _settings = settings;
        _loggerFactory = loggerFactory;
        _logger = _loggerFactory.CreateLogger<LoginModel>();
        _memoryData = memoryData;
        // This runs on every construction. Razor Pages creates the page model per request, so
        // IsDemoCert reflects the settings at that time.
        CheckCertificate();

    }

    public IActionResult OnGet(string login, string password)
    {
        // The null-conditional chain treats a missing context, user or identity as not
        // authenticated.
        if (HttpContext?.User?.Identity?.IsAuthenticated == true)
        {
            // сразу в архив
            return RedirectToPage("./Index");
        }
        return Page();
    }
    private void CheckCertificate()
    {
        //проверка сертификата на тестовый
        Dictionary<string, string> subject = _settings.GetCertificateSubject();
        // Both keys must exist; if the subject lacks either one, IsDemoCert stays false and no
        // exception is thrown.
        if (subject.ContainsKey("O") && subject.ContainsKey("OU"))
        {
            string subjectO = subject["O"];
            string subjectOU = subject["OU"];
            // All three conditions are required. For example, a matching demo subject with
            // IsUseHTTPS false still leaves IsDemoCert false.
            if (subjectO == "GARVANEX.Demo" && subjectOU == "Welletec.GARVANEX.RepoService.Demo" && _settings.IsUseHTTPS)
            {
                IsDemoCert = true;
            }
        }
    }
    public async Task<IActionResult> OnGetLogoutAsync(string str)
    {
        await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
        // Removes the in-memory user stored under the ID that RUCommonFunc.GetUserID returns for
        // this context.
        _memoryData.RemoveUserBySessionID(RUCommonFunc.GetUserID(HttpContext));
        return RedirectToPage("./Login");
    }

    public async Task<IActionResult> OnPostLoginAsync(string login, string password)
    {
        if (!ModelState.IsValid)
        {
            // Each message is checked on its own, so both can appear at once, and they are filled
            // only on the invalid-state path.
            if (String.IsNullOrEmpty(login))
            {
                LoginErrorMessage = "Логин не может быть пустым!";
            }
            if (String.IsNullOrEmpty(password))
            {
                PasswordErrorMessage = "Пароль не может быть пустым!";
            }
            return Page();
        }
        bool result = await StaticAuthenticate.Authenticate(HttpContext, _memoryData, login, password);
        if (result == true)
        {
            _logger?.LogInformation("Пользователь " + login + " авторизован.");
            return RedirectToPage("./Index");
        }
        else
        {
            _logger?.LogInformation("Вход пользователя " + login + " отклонен.");
            // An empty key makes this a model-level error, which the validation summary shows
            // instead of placing it beside a field.
            ModelState.AddModelError("", StaticAuthenticate.LastAuthenticateError);
            return Page();
        }
    }
}
