using Welletec.Polynom.Engine.Sequences;

namespace Welletec.Polynom.Engine.Orm.Tests;

[Collection("pg")]
public class SequenceTests(PgDatabase database)
{
    [Fact]
    public void Sequence_is_created_advanced_in_a_transaction_and_deleted()
    {
        var driver = database.CreateDriver("seq");
        SequencesFactory.CreateStorage(driver);
        using var manager = SequencesFactory.Create(driver);
        var id = Guid.NewGuid();
        object Stored() => driver.ExecuteScalar($"SELECT \"VALUE\" FROM seq.\"SQ_SEQUENCES\" WHERE \"OBJECTID\" = '{id}'");

        var create = manager.BeginTransaction();
        var sequence = manager.Create(id);
        create.Commit();
        Assert.Equal(0L, Stored());

        var advance = manager.BeginTransaction();
        Assert.Equal(1UL, sequence.GetNextValue());
        Assert.Equal(2UL, sequence.GetNextValue());
        advance.Commit();
        Assert.Equal(2L, Stored());

        // In exclusive mode values advance in memory, and a rollback takes the stored value back.
        manager.BeginExclusiveMode();
        var exclusive = manager.BeginTransaction();
        Assert.Equal(3UL, sequence.GetNextValue());
        exclusive.Rollback();
        Assert.Equal(2UL, sequence.Value);
        manager.EndExclusiveMode();
        Assert.Equal(2L, Stored());

        var delete = manager.BeginTransaction();
        manager.Delete(sequence);
        delete.Commit();
        Assert.Null(Stored());
        Assert.Null(manager.Get(id));
    }
}
