#region Usings

using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions;

#endregion

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model
{
  /// <summary>
  /// reference implementation of <see cref="IWrappersData"/>
  /// </summary>
  public class WrappersData : IWrappersData, IDisposable
  {
    internal WrappersData()
    {
      // Starts with a dummy callback so a protection check has a target before a real callback is
      // assigned.
      CheckProtectionCallback = new DummyProtectionCallback();
    }

    public object BuiltInConceptsLocker { get; } = new object();

    /// <summary>
    /// Entries live for one minute, keeping built-in concepts short-lived; Dispose releases this
    /// cache.
    /// </summary>
    public ObjectCache<int, object> BuildInConcepts { get; } = new ObjectCache<int, object>(TimeSpan.FromMinutes(1), ObjectCacheOptions.None);

    public TransactionManager TransactionManager { get; set; }

    public bool CachedUniqueConceptPropValueDictionary { get; set; }

    public object UniqueConceptPropValueLocker { get; } = new object();

    public Dictionary<Guid, List<int>> UniqueConceptPropValueDictionary { get; } = new Dictionary<Guid, List<int>>();

    public bool IgnoreFilters { get; set; }

    public object FullTextManager { get; set; }

    public ICheckProtectionCallback CheckProtectionCallback { get; set; }

    private bool _disposed;

    /// <inheritdoc />
    public void Dispose()
    {
      if (_disposed)
        return;

      // The flag is set first so repeated Dispose calls return early and the cache is disposed
      // only once.
      _disposed = true;
      BuildInConcepts.Dispose();
    }
  }
}
