using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Tests;

/// <summary>
/// In-memory model source holding the system model every model manager loads first.
/// </summary>
internal sealed class TestModelSource : IModelSource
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

    private readonly Dictionary<Guid, string> _models = new() { [Guid.Parse("ffffffff-0001-0000-0000-000000000000")] = SysModelXml };

    public Guid Hash { get; } = Guid.NewGuid();

    public void Open() { }

    public void Close() { }

    public string GetModel(Guid id) => _models[id];

    public IList<ModelInfo> GetModelInfos() => _models.Values.Select(xml => new ModelInfo(xml)).ToList();

    public void SetModel(Guid id, string xmlData) => _models[id] = xmlData;

    public IList<object> GetDeployers() => new List<object>();
}
