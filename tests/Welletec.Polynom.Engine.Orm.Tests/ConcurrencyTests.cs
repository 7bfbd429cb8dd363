using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Generators;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Orm.Tests;

/// <summary> An object space as the concurrency manager sees it: it keeps the packages given to it. </summary>
internal class RecordingSpace(IConcurrencyManager manager)
    : ConcurrencyItemAbstract(SessionInfoFactory.Create(ConcurrencyMode.ReadWrite, "tests"), manager)
{
    public List<UpdatePackage> Received { get; } = [];

    public override string Vault => "tests";

    public override bool TryLock(TimeSpan time) => Monitor.TryEnter(this, time) && Unlocked();

    private bool Unlocked()
    {
        Monitor.Exit(this);
        return true;
    }

    public override bool Update(UpdatePackage updatePackage, bool force)
    {
        Received.Add(updatePackage);
        return true;
    }

    public override bool CheckDisconnected() => IsDisconnected;
}

[Collection("pg")]
public class ConcurrencyTests(PgDatabase database)
{
    [Fact]
    public void Package_written_by_one_session_is_read_and_applied_by_another_process()
    {
        var writerDriver = database.CreateDriver("conc");
        new SessionInfoStorageBuilder(writerDriver).Create();
        new UpdatePackageStorageBuilder(writerDriver).Create();
        new GeneratorsStorageBuilder(writerDriver).Create();
        // "localhost" gives the second driver another vault key: a manager of its own, as another process has.
        var readerDriver = database.CreateDriver("conc", "localhost");
        var writerManager = ConcurrencyManagerFactory.Create(writerDriver, null);
        var readerManager = ConcurrencyManagerFactory.Create(readerDriver, null);
        Assert.NotSame(writerManager, readerManager);
        var writer = new RecordingSpace(writerManager);
        var reader = new RecordingSpace(readerManager);
        writerManager.Add(writer);
        readerManager.Add(reader);

        var package = ObjectSpaceUpdatePackageFactory.Create(Guid.NewGuid(), writerManager.Id, writer.Id, ConcurrencyMode.ReadWrite);
        var deleted = new CoreObjectIdentifier(12, 345);
        package.Body.CoreObjectBody.SetChangerDatas([new DeleteObjectChangerData(deleted, 2), new OneEndChangerData(new CoreObjectIdentifier(12, 1), 3, deleted)]);
        package.Body.SequenceBody.ChangedSequences.Add(Guid.NewGuid(), 42);
        using (var scope = writerDriver.CreateTransactionScope())
        {
            scope.Open();
            writerManager.WriteUpdatePackage(scope, package, true);
            scope.Complete();
        }

        readerManager.Update(reader);
        writerManager.Update(writer);

        var received = Assert.IsType<ObjectSpaceUpdatePackage>(Assert.Single(reader.Received));
        Assert.Equal(package.Id, received.Id);
        Assert.Equal(writer.Id, received.SessionId);
        var changes = received.Body.CoreObjectBody.ChangerDatas;
        Assert.Equal(deleted, Assert.IsType<DeleteObjectChangerData>(changes[0]).Target);
        Assert.Equal(deleted, Assert.IsType<OneEndChangerData>(changes[1]).Value);
        Assert.Equal(42UL, Assert.Single(received.Body.SequenceBody.ChangedSequences).Value);
        Assert.Empty(writer.Received);

        writer.Dispose();
        reader.Dispose();
    }
}
