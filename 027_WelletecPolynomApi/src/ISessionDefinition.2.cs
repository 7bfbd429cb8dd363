/*
 * A session definition holds a storage id, display and service names, connection data, raw custom
 * configuration, and a Clone method for copying.
 */
using Welletec.Polynom.Tools.Config;
using System;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Session definition
  /// </summary>
  public interface ISessionDefinition
  {
    Guid StorageId { get; set; }

    string DisplayName { get; set; }

    string ServiceName { get; set; }

    ConnectionDto Connection { get; set; }

    byte[] CustomConfiguration { get; set; }

    ISessionDefinition Clone();
  }
}
