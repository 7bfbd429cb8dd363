using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Win32.SafeHandles;
using WebApplicationRazor.Pages;
using Welletec.GARVANEX.RepoUtility.Interfaces;

namespace Welletec.GARVANEX.RepoUtility.StaticClasses
{
    /// <summary>
    /// Signs a user in for the Login page and /apiLogin. On Windows the account and password are
    /// checked with LogonUser; on other systems the code has no password check, and the allowed-users
    /// list of MemoryData decides. The session ID goes into the cookie as the Sid claim.
    /// </summary>
    public static class StaticAuthenticate
    {
        private const int LOGON32_LOGON_NETWORK = 3;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        public static string LastAuthenticateError { get; private set; } = string.Empty;

        public static async Task<bool> Authenticate(HttpContext httpContext, IMemoryData memoryData, string login, string password)
        {
            LastAuthenticateError = string.Empty;
            var user = RUCommonFunc.CreateUser(login);
            if (user == null)
            {
                LastAuthenticateError = "Логин не может быть пустым!";
                return false;
            }
            if (OperatingSystem.IsWindows())
            {
                if (!LoginModel.LogonUser(user.Login, string.IsNullOrEmpty(user.Domain) ? "." : user.Domain, password,
                        LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT, out SafeTokenHandle token))
                {
                    LastAuthenticateError = $"Неверный логин или пароль (код {System.Runtime.InteropServices.Marshal.GetLastWin32Error()}).";
                    return false;
                }
                user.SetUserHandle(token.DangerousGetHandle());
            }
            user.ID = Guid.NewGuid().ToString();
            user.LoginIP = httpContext.Connection.RemoteIpAddress?.ToString() ?? string.Empty;
            if (!memoryData.AddLoggedInUser(user))
            {
                LastAuthenticateError = memoryData.GetLastErrorMessage(user.ID);
                return false;
            }
            var claims = new List<Claim>
            {
                new(ClaimTypes.Name, user.Login),
                new(ClaimTypes.Sid, user.ID)
            };
            await httpContext.SignInAsync("Cookies", new ClaimsPrincipal(new ClaimsIdentity(claims, "Cookies")));
            return true;
        }
    }

    /// <summary>The access token LogonUser returns.</summary>
    public sealed class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeTokenHandle() : base(true) { }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        protected override bool ReleaseHandle() => CloseHandle(handle);
    }
}
