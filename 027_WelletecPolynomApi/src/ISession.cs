using System;
using System.ComponentModel;
using Welletec.Polynom.Api.Collections;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Represent a session.
  /// </summary>
  public interface ISession : IAbleToHaveId,  INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// Client type
    /// </summary>
    ClientType ClientType { get; set; }

    /// <summary>
    /// Metadata
    /// </summary>
    ISessionMetadata Metadata { get; }

    /// <summary>
    /// Session definition
    /// </summary>
    ISessionDefinition SessionDefinition { get; }

    /// <summary>
    /// Session hash. You can user this hash for connecting to the existing session.
    /// <seealso cref=" Application.ConnectToSession" />.
    /// </summary>
    Guid SessionHash { get; }

    /// <summary>
    /// Licence manager
    /// </summary>
    ILicenseCollection Licenses { get; }

    /// <summary>
    /// Session closed event
    /// </summary>
    event EventHandler Closed;

    /// <summary>
    /// Session faulted event
    /// </summary>
    event EventHandler Faulted;

    /// <summary>
    /// Close session.
    /// </summary>
    void Close();

    /// <summary>
    /// Assign exclusive mode to session
    /// </summary>
    bool IsExclusive { get; set; }

    /// <summary>
    /// Check active or not current session.
    /// </summary>
    bool IsActive { get; }

    /// <summary>
    /// Objects entry point
    /// </summary>
    ISessionObjects Objects { get; }

    /// <summary>
    /// Security Manager
    /// </summary>
    ISecurityManager SecurityManager { get; }

    /// <summary>
    /// Storage
    /// </summary>
    IStorage Storage { get; }

    /// <summary>
    /// FullText search index
    /// </summary>
    IFullTextIndex FullTextIndex { get; }

    /// <summary>
    /// Specifies the language to use for the session
    /// </summary>
    string Language { get; set; }

    /// <summary>
    /// Asynchronously loads a corrent <see cref="FullTextState"/> value from the server and returns this value
    /// </summary>
    /// <returns><see cref="IAsyncOperation"/></returns>
    IAsyncOperation LoadFullTextIndexAsync();
  }
}
