namespace Welletec.Polynom.Tools.Config
{
    /// <summary>
    /// Информация об учетной записи пользователя, использующего схему для входа
    /// </summary>
    public interface IUserAccount
    {
        bool IntegratedSecurity { get; }

        string UserName { get; }

        Guid RoleId { get; }
    }
}
