using Welletec.Polynom.Engine.Core.RunTimeInfo;

namespace Welletec.Polynom.Engine.Core.Tests;

/// <summary>
/// The system model every model manager loads first (the wrapper assemblies that carry the
/// product's models are not built here).
/// </summary>
internal sealed class TestModelSource : ModelSource
{
    private const string SysModelXml = """
        <model id="ffffffff-0001-0000-0000-000000000000" name="Sys" version="1.0">
          <stereotype id="ffffffff-0001-0000-0000-000000000110" name="PersistentMappingTable">
            <taggedValue id="ffffffff-0001-0000-0000-000000000111" name="TableName" />
          </stereotype>
          <stereotype id="ffffffff-0001-0000-0000-000000000120" name="PersistentMappingColumn">
            <taggedValue id="ffffffff-0001-0000-0000-000000000121" name="ColumnName" />
          </stereotype>
          <class id="ffffffff-0001-0000-0000-000000001000" name="CoreObject" />
          <interface id="ffffffff-0001-0000-0000-000000001100" name="ICoreObject" />
        </model>
        """;

    public TestModelSource() => ModelContentDictionary[Guid.Parse("ffffffff-0001-0000-0000-000000000000")] = SysModelXml;

    public override Guid Hash { get; } = Guid.NewGuid();

    public override void Open() { }

    public override void Close() { }

    public override IList<object> GetDeployers() => new List<object>();

    public override void SetModel(Guid id, string data) => ModelContentDictionary[id] = data;
}
