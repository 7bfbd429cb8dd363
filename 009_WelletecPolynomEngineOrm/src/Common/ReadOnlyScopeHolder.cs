/*
 * Disposes read-only transaction scopes either at once or later on a lowest-priority background
 * thread that the static constructor starts. RegisterForDispose queues scopes by database key
 * while that key's queue is short, and the thread takes queued scopes one by one until TryTake
 * fails.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System;
using System.Threading;

namespace Welletec.Polynom.Engine.Orm.Common
{
    public static class ReadOnlyScopeHolder
    {
        // Хранилище для ридонли транзакций
        private static readonly ManagedBlockingDictionary<Guid, IReadonlyTransactionScope> ReadonlyTransactionScopes = new();

        static ReadOnlyScopeHolder()
        {
            var disposer = new Thread(new ThreadStart(ReadOnlyScopesDestroyer));
            // As a background thread it does not keep the process alive at shutdown.
            disposer.IsBackground = true;
            disposer.Priority = ThreadPriority.Lowest;
            disposer.Start();
        }

        private static void DisposeScope(IReadonlyTransactionScope scope)
        {
            // Swallowing exceptions keeps the destroyer loop running and keeps RegisterForDispose
            // from throwing.
            try
            {
                scope.InnerDispose();
            }
            catch (Exception)
            {
            }
        }

        // Метод для помещения объекта на удаление. Он должен быть потокобезопасным.
        public static void RegisterForDispose(IReadonlyTransactionScope scope)
        {
            // The limit uses integer division, so MaxConnections 20 allows 5 queued scopes, while
            // MaxConnections 3 gives 0 and every scope is disposed at once.
            if (ReadonlyTransactionScopes.GetCount(scope.Driver.DbKey) < scope.Driver.MaxConnections / 4)
            {
                ReadonlyTransactionScopes.Add(scope.Driver.DbKey, scope);
            }
            else
                DisposeScope(scope);
        }

        private static void ReadOnlyScopesDestroyer()
        {
            while (true)
            {
                if (ReadonlyTransactionScopes.TryTake(out IReadonlyTransactionScope i, -1) == false)
                {
                    break;
                }

                DisposeScope(i);
            }
        }
    }
}
