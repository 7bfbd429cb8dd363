/*
 * Loads the full-text index for an object manager, creating the search engine on first use and
 * reporting the load percentage while the manager is busy. A static lock makes creation of the
 * search engine one at a time across all instances, and later callers reuse the manager already
 * attached. The manager is marked initialized when the wait ends.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using System.Threading;

namespace Welletec.Polynom.Api.Service.Implementations.Operations;

internal class LoadFullTextIndexAsyncOperationImpl : RealAsyncOperationImpl
{
    /// <summary>
    /// Static, so it serializes engine creation across every instance in the process, not only
    /// within one object manager.
    /// </summary>
    private static readonly object _locker = new();

    public LoadFullTextIndexAsyncOperationImpl(ObjectManager objectManager) : base(objectManager, Meta.LoadFullTextIndexAsyncOperation, true, true, false)
    {
    }

    public override void Execute()
    {
        var searchEngineImpl = ObjectManager.SearchEngineImpl;
        // Returns early without taking the lock when an initialized engine is already attached.
        if (searchEngineImpl is { Initialized: true })
        {
            return;
        }

        Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText.FullTextManager fullTextManager;
        lock (_locker)
        {
            // Checked again under the lock, because another thread may have created the engine
            // after the first check. Its manager is then reused instead of loading a second one.
            if (ObjectManager.SearchEngineImpl != null)
            {
                fullTextManager = ObjectManager.SearchEngineImpl.FullTextManager;
            }
            else
            {
                fullTextManager =
                    GlobalServiceData.LoadFullTextManager(ObjectManager.CoreObjectManager);
                ObjectManager.SearchEngineImpl =
                    new FullTextSearchEngineImpl(ObjectManager, fullTextManager);
            }
        }

        Max = 100;
        Current = 0;
        try
        {
            // Polls every millisecond. Max is 100, so Percent maps straight onto Current.
            while (fullTextManager.Busy)
            {
                if (Aborted) return;

                Thread.Sleep(1);
                Current = fullTextManager.Percent;
                Switch();
            }
        }
        finally
        {
            // Runs on abort and on exceptions too, so the manager ends up marked initialized even
            // when the wait did not finish.
            fullTextManager.Initialized = true;
        }
    }

    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var implementation = new LoadFullTextIndexAsyncOperationImpl(sessionData.ObjectManager);

        operationImpl.ReturnResult(implementation.GetData());
    }
}
