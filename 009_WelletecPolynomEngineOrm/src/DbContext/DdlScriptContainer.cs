namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// DDL of one schema, grouped so that it can run in dependency order.
/// </summary>
internal class DdlScriptContainer
{
    public string Schema { get; set; }

    public List<string> Table { get; } = [];

    public List<string> PrimaryKey { get; } = [];

    public List<string> ForeignKeys { get; } = [];

    public List<string> Index { get; } = [];

    public List<string> View { get; } = [];
}
