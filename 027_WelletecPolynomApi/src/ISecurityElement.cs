namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Securable object
  /// </summary>
  public interface ISecurityElement : IAbleToHaveDescription, ICodeableApiObject, IAbleToHaveExternalId
  {
    /// <summary>
    /// Security manager
    /// </summary>
    ISecurityManager SecurityManager { get; }
  }
}
