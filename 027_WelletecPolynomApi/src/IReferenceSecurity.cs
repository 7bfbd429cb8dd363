using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Reference rights
  /// </summary>
  public interface IReferenceSecurity : IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Rights for users and\or roles 
    /// </summary>
    IApiReadOnlyCollection<IReferenceRight> Rights { get; }

    /// <summary>
    /// Reference that's defines the rights
    /// <seealso cref="IReference"/> 
    /// </summary>
    IReference Reference { get; }

    /// <summary>
    /// Is the current user can edit reference structure
    /// </summary>
    bool CurrentUserCanEditReferenceStructure { get; }


    /// <summary>
    /// Add a new (empty) right for the given user or role
    /// </summary>
    /// <param name="subject">The user or role requesting access to the object</param>
    /// <returns>The asynchronous operation that returns a new access right as a result if successful</returns>
    IAsyncOperation<IReferenceRight> AddRightAsync(ISecurityAccessSubject subject);

    /// <summary>
    /// Remove rigths for the given user or role
    /// </summary>
    /// <param name="subject">The user or role requesting access to the object</param>
    /// <returns>Asynchronous removal operation</returns>
    IAsyncOperation RemoveRightAsync(ISecurityAccessSubject subject);
  }
}
