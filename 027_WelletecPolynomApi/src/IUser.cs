namespace Welletec.Polynom.Api
{
    /// <summary>
    /// API for IUser object of Model
    /// </summary>
    public interface IUser : ISecurityAccessSubject, IAbleToHaveDescription, ICodeableApiObject, IAbleToHaveExternalId, IDeleteableApiObject, IToastOwner
    {
        /// <summary>
        /// Restore the password from SQL Server where this user is stored
        /// </summary>
        void RestorePasswordFromSqlServer();
        /// <summary>
        /// The first name
        /// </summary>
        string FirstName { get; set; }
        /// <summary>
        /// Patronymic
        /// </summary>
        string Patronymic { get; set; }
        /// <summary>
        /// The last name
        /// </summary>
        string LastName { get; set; }
        /// <summary>
        /// Indicates is the user administrator
        /// </summary>
        bool IsAdministrator { get; set; }
        /// <summary>
        /// The e-mail
        /// </summary>
        string Email { get; set; }
        /// <summary>
        /// The full name
        /// </summary>
        string FullName { get; }
        /// <summary>
        /// The name to display
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// A short name to display
        /// </summary>
        string ShortDisplayName { get; }
        /// <summary>
        /// The instant messenger parameters
        /// </summary>
        string Im { get; set; }
        /// <summary>
        /// The user login
        /// </summary>
        string Login { get; }
        /// <summary>
        /// Indicates if that user is authorized from Windows user
        /// </summary>
        bool IsWindowsAutorization { get; }
        /// <summary>
        /// The phone number
        /// </summary>
        string Phone { get; set; }
        /// <summary>
        /// The photo of user
        /// </summary>
        byte[] Photo { get; set; }
        /// <summary>
        /// Indicates if the photo exists
        /// </summary>
        bool HasPhoto { get; }
        /// <summary>
        /// Additional text information
        /// </summary>
        string AdditionalInfo { get; set; }
        /// <summary>
        /// The web link
        /// </summary>
        string Web { get; set; }
        /// <summary>
        /// Global options of user client
        /// </summary>
        IUserOptions Options { get; }
        /// <summary>
        /// All user roles
        /// </summary>
        IApiReadOnlyCollection<IRole> Roles { get; }
        /// <summary>
        /// All user roles including inherited
        /// </summary>
        IApiReadOnlyCollection<IRole> AllRoles { get; }
        /// <summary>
        /// All user positions
        /// </summary>
        IApiReadOnlyCollection<IPosition> Positions { get; }
        /// <summary>
        /// Indicates human and cyber end users
        /// </summary>
        UserStatus Status { get; set; }
        /// <summary>
        /// Assigns a role to user
        /// </summary>
        /// <param name="role"></param>
        void AddRole(IRole role);
        /// <summary>
        /// Unlinks the role from user
        /// </summary>
        /// <param name="role"></param>
        bool RemoveRole(IRole role);
        /// <summary>
        /// Assigns a position to user
        /// </summary>
        /// <param name="position"></param>
        void AddPosition(IPosition position);
        /// <summary>
        /// Unlinks the position from user
        /// </summary>
        /// <param name="position"></param>
        bool RemovePosition(IPosition position);
        /// <summary>
        /// Sets the password, encodes it
        /// </summary>
        /// <param name="password"></param>
        void SetPassword(string password);
    }
}
