using Welletec.Polynom.Tools.User;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Security manager
  /// </summary>
  public interface ISecurityManager : IDepartmentOwner
  {
    /// <summary>
    /// Current user
    /// </summary>
    IUser CurrentUser { get; }

    /// <summary>
    /// Users
    /// </summary>
    IApiReadOnlyCollection<IUser> AllUsers { get; }

    /// <summary>
    /// Roles
    /// </summary>
    IApiReadOnlyCollection<IRole> AllRoles { get; }

    /// <summary>
    /// Positions
    /// </summary>
    IApiReadOnlyCollection<IPosition> AllPositions { get; }

    /// <summary>
    /// Departments
    /// </summary>
    IApiReadOnlyCollection<IDepartment> AllDepartments { get; }

    /// <summary>
    /// Permissions
    /// </summary>
    IApiReadOnlyCollection<IPermission> AllPermissions { get; }

    /// <summary>
    /// Checks if the current user has the right to edit the structure of users and access roles in the Global Security group
    /// </summary>
    bool CurrentUserCanEditGlobalStructure { get; }

    /// <summary>
    /// The selected role of the current user session
    /// </summary>
    IRole SelectedRole { get; set; }

    /// <summary>
    /// External authorization
    /// </summary>
    IExternalAuthorization ExternalAuthorization { get; }

    /// <summary>
    /// Create department
    /// </summary>
    /// <param name="name">Name</param>
    /// <param name="code">Code</param>
    /// <param name="description">Description</param>
    /// <param name="phone">Phone</param>
    /// <param name="web">Web page</param>
    /// <param name="superDepartment">Super department</param>
    /// <param name="id">Identifier</param>
    /// <returns>Department</returns>
    IDepartment CreateDepartment(string name,
                                  string code = null,
                                  string description = null,
                                  string phone = null,
                                  string web = null,
                                  IDepartment superDepartment = null,
                                  Guid? id = null);

    /// <summary>
    /// Create role
    /// </summary>
    /// <param name="name">Name</param>
    /// <param name="description">Description</param>
    /// <param name="id">Identifier</param>
    /// <returns>Role</returns>
    IRole CreateRole(string name,
                      string description = null,
                      Guid? id = null);

    /// <summary>
    /// Create user
    /// </summary>
    /// <param name="login">Login</param>
    /// <param name="password">Password</param>
    /// <param name="isWindowsAuthorization">Windows authorization or not.</param>
    /// <param name="description">Description</param>
    /// <param name="email">E-mail</param>
    /// <param name="firstname">First name</param>
    /// <param name="lastname">Last name</param>
    /// <param name="im">Instant messaging</param>
    /// <param name="phone">Phone</param>
    /// <param name="photo">Photo</param>
    /// <param name="additionalInfo">Additional information</param>
    /// <param name="web">Web page</param>
    /// <param name="id">Identifier</param>
    /// <returns>User</returns>
    IUser CreateUser(string login,
                      string password,
                      bool isWindowsAuthorization,
                      string description = null,
                      string email = null,
                      string firstname = null,
                      string lastname = null,
                      string im = null,
                      string phone = null,
                      byte[] photo = null,
                      string additionalInfo = null,
                      string web = null,
                      Guid? id = null);

    /// <summary>
    /// Create domain user by his login
    /// </summary>
    /// <param name="login">Login</param>
    /// <param name="description">Description</param>
    /// <param name="email">E-mail</param>
    /// <param name="firstname">First name</param>
    /// <param name="lastname">Last name</param>
    /// <param name="im">Instant messaging</param>
    /// <param name="phone">Phone</param>
    /// <param name="photo">Photo</param>
    /// <param name="additionalInfo">Additional information</param>
    /// <param name="web">Web page</param>
    /// <param name="id">Identifier</param>
    /// <returns>User</returns>
    IUser CreateDomainUser(string login,
                      string description = null,
                      string email = null,
                      string firstname = null,
                      string lastname = null,
                      string im = null,
                      string phone = null,
                      byte[] photo = null,
                      string additionalInfo = null,
                      string web = null,
                      Guid? id = null);

    /// <summary>
    /// Create user by his hashed password
    /// </summary>
    /// <param name="login">Login</param>
    /// <param name="hash">Hash value calculated using SHA3_256</param>
    /// <param name="salt">The salt value calculated using SHA3_256</param>
    /// <param name="algorithmCode">Algorithm code for hashing</param>
    /// <param name="iterationsCount">Number of iterations which were used to calculate hash value</param>
    /// <param name="id">Identifier</param>
    /// <returns>User</returns>
    IUser CreateUser(string login,
                      byte[] hash,
                      byte[] salt,
                      int algorithmCode,
                      int iterationsCount,
                      Guid? id = null);

    /// <summary>
    /// Import user from the database
    /// </summary>
    /// <param name="login">Login</param>
    /// <param name="id">Identifier</param>
    /// <returns>User</returns>
    IUser ImportUserFromDb(string login, Guid? id = null);

    /// <summary>
    /// Create permission
    /// </summary>
    /// <param name="name">Name</param>
    /// <param name="code">Code</param>
    /// <param name="description">Description</param>
    /// <param name="id">Identifier</param>
    /// <returns>Permission</returns>
    IPermission CreatePermission(string name,
                                  string code = null,
                                  string description = null,
                                  Guid? id = null);

    /// <summary>
    /// The security access subject
    /// </summary>
    /// <param name="id">Actually id of <see cref="IRole"/> or <see cref="IUser"/>></param>
    /// <returns>The security access subject</returns>
    ISecurityAccessSubject GetSecurityAccessSubject(string id);

    /// <summary>
    /// Get user by login_.
    /// </summary>
    /// <param name="login">Login</param>
    /// <returns>User</returns>
    IUser GetUser(string login);

    /// <summary>
    /// Get user by identifier.
    /// </summary>
    /// <param name="userId">Identifier</param>
    /// <returns>User</returns>
    IUser GetUser(Guid userId);

    /// <summary>
    /// Get role by identifier.
    /// </summary>
    /// <param name="roleId">Identifier</param>
    /// <returns>Role</returns>
    IRole GetRole(Guid roleId);

    /// <summary>
    /// Get department by identifier.
    /// </summary>
    /// <param name="departmentId">Identifier</param>
    /// <returns>Department</returns>
    IDepartment GetDepartment(Guid departmentId);

    /// <summary>
    /// Get position by identifier.
    /// </summary>
    /// <param name="positionId">Identifier</param>
    /// <returns>Position</returns>
    IPosition GetPosition(Guid positionId);

    /// <summary>
    /// Get user accounts
    /// </summary>
    /// <param name="userAccount">Null, User domain account or full account name</param>
    /// <returns>User accounts</returns>
    IEnumerable<UserAccount> GetUserAccounts(UserAccount userAccount);
  }
}
