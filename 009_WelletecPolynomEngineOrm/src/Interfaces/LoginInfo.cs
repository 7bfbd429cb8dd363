namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> A login of the database server. </summary>
public class LoginInfo
{
    public LoginInfo(string userName, bool isWindowsAuthorization, bool isDisabled)
    {
        UserName = userName;
        IsWindowsAuthorization = isWindowsAuthorization;
        IsDisabled = isDisabled;
    }

    public string UserName { get; }

    /// <summary> The login is checked by the operating system, so the server keeps no password for it. </summary>
    public bool IsWindowsAuthorization { get; }

    public bool IsDisabled { get; }
}
