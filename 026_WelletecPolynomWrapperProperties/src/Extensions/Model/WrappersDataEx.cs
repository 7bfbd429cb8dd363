#region Usings

using System;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions;

#endregion

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model
{
  public static class WrappersDataEx
  {
    private static readonly object Locker = new object();

    public static IWrappersData EnsureWrappersData(this ICoreObjectManager objectManager, IPropertiesModelRegistry registry)
    {
      // The other overload takes this same lock again, and Monitor locks are reentrant, so this
      // does not deadlock.
      lock (Locker)
      {
        var objectSpace = objectManager.ObjectSpace();
        // Returns null when the object manager has no object space.
        return objectSpace?.EnsureWrappersData(registry);
      }
    }

    public static IWrappersData EnsureWrappersData(this IObjectSpace objectSpace, IPropertiesModelRegistry registry)
    {
      // One static lock for all object spaces makes check-and-attach atomic, so each object space
      // gets a single instance.
      lock (Locker)
      {
        var wrappersData = (IWrappersData)objectSpace.ExternalData;
        if (wrappersData != null)
          return wrappersData;

        wrappersData = new WrappersData();
        objectSpace.ExternalData = (IDisposable)wrappersData;
        wrappersData.TransactionManager = new TransactionManager(objectSpace);

        return wrappersData;
      }
    }
  }
}
