/*
 * Keeps one ConcurrencyManager per driver vault key in a static dictionary, with every lookup and
 * change made under one shared lock. Create tests the driver's connection, then returns the
 * registered manager or opens, registers and returns a new one. RemoveItem takes an item out of a
 * manager, and once the manager is empty it closes it and unregisters it through Remove. Remove
 * disposes a manager 30 seconds after unregistering it. Close closes every registered manager but
 * leaves them all in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Concurrency
{
    public static class ConcurrencyManagerFactory
    {
        private static readonly Dictionary<Guid, ConcurrencyManager> ConcurrencyManagers;
        private static readonly object Locker;

        static ConcurrencyManagerFactory()
        {
            ConcurrencyManagers = new Dictionary<Guid, ConcurrencyManager>();
            Locker = new object();
        }

        public static void Remove(IConcurrencyManager concurrencyManager)
        {
            lock (Locker)
            {
                // A manager that is not registered yields the default pair, whose key is
                // Guid.Empty, so that key means there is nothing to remove. The match is by
                // reference.
                var key = ConcurrencyManagers.FirstOrDefault(t => t.Value == concurrencyManager).Key;
                if (key == Guid.Empty)
                {
                    return;
                }

                Logger.Current.Info($"ConcurrencyManagerFactory.Remove({key}) Id={concurrencyManager.Id}");
                try
                {
                    ConcurrencyManagers.Remove(key);
                }
                finally
                {
                    // The dispose call sits in finally, so it is scheduled even if the dictionary
                    // removal throws. It runs on a thread-pool task, so Remove returns at once,
                    // and anyone still holding the manager can use it for about 30 seconds.
                    Task.Run(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(30));
                        concurrencyManager.Dispose();
                    });
                }
            }
        }

        public static IConcurrencyManager Create(IDriver driver, IRunTimeModelManager modelManager)
        {
            try
            {
                lock (Locker)
                {
                    // check connection
                    driver.TestConnection();

                    if (ConcurrencyManagers.TryGetValue(driver.VaultKey, out var concurrencyManager))
                    {
                        return concurrencyManager;
                    }

                    concurrencyManager = new ConcurrencyManager(driver, modelManager);
                    concurrencyManager.Open();

                    Logger.Current.Info($"[ConcurrencyManagerFactory.Create({driver.VaultKey})] New Id = {concurrencyManager.Id}");
                    ConcurrencyManagers.Add(driver.VaultKey, concurrencyManager);

                    return concurrencyManager;
                }
            }
            catch (Exception exc)
            {
                Logger.Current.Error(exc);
                throw;
            }
        }

        public static void RemoveItem(IConcurrencyManager concurrencyManager, IConcurrencyItem concurrencyItem)
        {
            // Any other IConcurrencyManager implementation makes this cast throw
            // InvalidCastException.
            var cm = (ConcurrencyManager)concurrencyManager;

            lock (Locker)
            {
                // If the manager did not hold the item, nothing is logged or closed.
                if (!cm.Remove(concurrencyItem))
                {
                    return;
                }

                Logger.Current.Info($"CM {concurrencyManager.Id} remove {concurrencyItem.Id}");
                if (!cm.IsEmpty)
                {
                    return;
                }

                try
                {
                    // Because the unregister step is in finally, a Close that throws still removes
                    // the manager from the dictionary.
                    cm.Close();
                }
                finally
                {
                    // Remove takes Locker again on the same thread, which C# lock allows because
                    // Monitor is re-entrant.
                    Remove(concurrencyManager);
                }
            }
        }

        public static ISet<int> GetActiveSessions(IConcurrencyManager concurrencyManager)
        {
            lock (Locker)
            {
                return ((ConcurrencyManager)concurrencyManager).GetActiveSessions();
            }
        }

        public static void ClearData(IDriver driver)
        {
            var vaultKey = driver.VaultKey;
            lock (Locker)
            {
                if (ConcurrencyManagers.TryGetValue(vaultKey, out var cm))
                {
                    Remove(cm);
                }
            }
        }

        public static void Close()
        {
            // The managers are copied under the lock so their Close calls run outside it.
            List<ConcurrencyManager> allCM;
            lock (Locker)
            {
                allCM = ConcurrencyManagers.Values.ToList();
            }

            foreach (var cm in allCM)
            {
                cm.Close();
            }
        }
    }
}
