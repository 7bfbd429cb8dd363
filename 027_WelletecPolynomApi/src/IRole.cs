namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Role
  /// </summary>
  public interface IRole : ISecurityAccessSubject, ISecurityElement, IAbleToHaveDescription, IAbleToHaveChangeableName
  {
    /// <summary>
    /// Users that are included in the role (no nesting for nested roles)
    /// </summary>
    IApiReadOnlyCollection<IUser> Users { get; }

    /// <summary>
    /// Users that are included in the role, including nested roles
    /// </summary>
    IApiReadOnlyCollection<IUser> AllUsers { get; }

    /// <summary>
    /// Positions that include the role
    /// </summary>
    IApiReadOnlyCollection<IPosition> Positions { get; }

    /// <summary>
    /// Add user to the role
    /// </summary>
    /// <param name="user">User</param>
    void AddUser(IUser user);

    /// <summary>
    /// Remove user from the role
    /// </summary>
    /// <param name="user">User</param>
    /// <returns>True if the user was removed otherwise returns false</returns>
    bool RemoveUser(IUser user);

    /// <summary>
    /// Add position that includes the role
    /// </summary>
    /// <param name="position">Position</param>
    void AddPosition(IPosition position);

    /// <summary>
    /// Remove position that includes the role
    /// </summary>
    /// <param name="position">Position</param>
    /// <returns>True if the position was removed otherwise returns false</returns>
    bool RemovePosition(IPosition position);
  }
}
