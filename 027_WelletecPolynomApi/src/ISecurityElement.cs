namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Securable object
  /// </summary>
  public interface ISecurityElement : IAbleToHaveDescription, ICodeableApiObject, IAbleToHaveExternalId
  {
      // Read by the application server on its in-process objects (the wrapper member of the same name).
      string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
      global::System.Guid ExternalId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    /// <summary>
    /// Security manager
    /// </summary>
    ISecurityManager SecurityManager { get; }
  }
}
