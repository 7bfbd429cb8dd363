using System.Diagnostics.Metrics;

namespace Welletec.GARVANEX.Common.Metrics;

/// <summary>
/// A set of instruments on the monitor meter. Each set adds the names of its instruments to
/// _instrumentNames, which MonitorMetrics publishes.
/// </summary>
public abstract class BaseMetrics
{
    protected readonly Meter _meter;
    protected readonly List<string> _instrumentNames = new();

    public List<string> InstrumetNames => _instrumentNames;

    protected BaseMetrics(Meter meter)
    {
        _meter = meter;
    }

    /// <summary>Creates the series for the given tags up front, so they report before first use.</summary>
    public virtual void InitInstruments(string[]? tags = null)
    {
    }

    /// <summary>The tag value of a group: the trimmed name, "common" for none.</summary>
    protected static string ProcessingGroupName(string? groupName)
        => string.IsNullOrWhiteSpace(groupName) ? "common" : groupName.Trim();
}

/// <summary>Values per tag read by an observable gauge.</summary>
internal sealed class GaugeValues
{
    private readonly Dictionary<string, long> _values = new();
    private readonly string _tag;

    public GaugeValues(string tag) => _tag = tag;

    public void Set(string key, long value)
    {
        lock (_values) _values[key] = value;
    }

    public void Init(string key)
    {
        lock (_values) _values.TryAdd(key, 0);
    }

    public IEnumerable<Measurement<long>> Read()
    {
        lock (_values)
            return _values.Select(v => new Measurement<long>(v.Value, new KeyValuePair<string, object?>(_tag, v.Key))).ToList();
    }
}

/// <summary>Actors created, by actor type.</summary>
public class ActorMetrics : BaseMetrics
{
    private readonly Counter<long> _actorCreateTotal;

    public ActorMetrics(Meter meter) : base(meter)
    {
        _actorCreateTotal = meter.CreateCounter<long>("actor.create.total", "actors", "Количество созданных акторов по типам.");
        _instrumentNames.Add(_actorCreateTotal.Name);
    }

    public void ActorCreate(string actorName, long count = 1)
        => _actorCreateTotal.Add(count, new KeyValuePair<string, object?>("Actor", actorName));
}

/// <summary>Errors and warnings, by source and kind.</summary>
public class ErrorMetrics : BaseMetrics
{
    private readonly Counter<long> _errorTotal;
    private readonly Counter<long> _warningTotal;

    public ErrorMetrics(Meter meter) : base(meter)
    {
        _errorTotal = meter.CreateCounter<long>("error.total", "errors", "Количество ошибок по источникам и видам.");
        _instrumentNames.Add(_errorTotal.Name);
        _warningTotal = meter.CreateCounter<long>("warning.total", "warnings", "Количество предупреждений по источникам и видам.");
        _instrumentNames.Add(_warningTotal.Name);
    }

    /// <summary>Counts an error. The message and detail are not tags (they vary too much); they are logged.</summary>
    public void AddError(string source, string kind, string message, string detail = "", long count = 1)
    {
        _errorTotal.Add(count, new KeyValuePair<string, object?>("Source", source), new KeyValuePair<string, object?>("Kind", kind));
        CommonData.LogError($"{source} [{kind}]: {message}{(string.IsNullOrEmpty(detail) ? "" : " (" + detail + ")")}");
    }

    public void AddWarning(string source, string kind, string message, long count = 1)
    {
        _warningTotal.Add(count, new KeyValuePair<string, object?>("Source", source), new KeyValuePair<string, object?>("Kind", kind));
        CommonData.LogWarning($"{source} [{kind}]: {message}");
    }
}

/// <summary>Metrics of actor routers.</summary>
public class ActorRouterMetrics : BaseMetrics
{
    public ActorRouterMetrics(Meter meter) : base(meter)
    {
    }
}

/// <summary>Database connection managers: pool size, tickets issued and requested, attempts.</summary>
public class ConnectionManagerMetrcs : BaseMetrics
{
    private readonly GaugeValues _connectionTotal = new("Manager");
    private readonly GaugeValues _issuedCount = new("Manager");
    private readonly GaugeValues _issuedTotal = new("Manager");
    private readonly GaugeValues _requestTotal = new("Manager");
    private readonly GaugeValues _numberAttemptsTotal = new("Manager");

    public ConnectionManagerMetrcs(Meter meter) : base(meter)
    {
        _instrumentNames.Add(meter.CreateObservableGauge("connection.manager.connections", _connectionTotal.Read, "connections", "Размер пула подключений.").Name);
        _instrumentNames.Add(meter.CreateObservableGauge("connection.manager.issued", _issuedCount.Read, "connections", "Выданные подключения сейчас.").Name);
        _instrumentNames.Add(meter.CreateObservableGauge("connection.manager.issued.total", _issuedTotal.Read, "connections", "Всего выдано подключений.").Name);
        _instrumentNames.Add(meter.CreateObservableGauge("connection.manager.request.total", _requestTotal.Read, "requests", "Всего запросов подключений.").Name);
        _instrumentNames.Add(meter.CreateObservableGauge("connection.manager.attempts.total", _numberAttemptsTotal.Read, "attempts", "Всего попыток получить подключение.").Name);
    }

    public override void InitInstruments(string[]? tags = null)
    {
        foreach (var tag in tags ?? Array.Empty<string>())
            foreach (var g in new[] { _connectionTotal, _issuedCount, _issuedTotal, _requestTotal, _numberAttemptsTotal })
                g.Init(tag);
    }

    public void SetConnectionTotal(string manager, long value) => _connectionTotal.Set(manager, value);
    public void SetIssuedCount(string manager, long value) => _issuedCount.Set(manager, value);
    public void SetIssuedTotal(string manager, long value) => _issuedTotal.Set(manager, value);
    public void SetRequestTotal(string manager, long value) => _requestTotal.Set(manager, value);
    public void SetNumberAttemptsTotal(string manager, long value) => _numberAttemptsTotal.Set(manager, value);
}
