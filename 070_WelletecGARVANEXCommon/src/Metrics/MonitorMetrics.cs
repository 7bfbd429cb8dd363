using System.Diagnostics.Metrics;

namespace Welletec.GARVANEX.Common.Metrics;

/// <summary>
/// Объект с метриками для сервисов
/// </summary>
public static class MonitorMetrics
{
    /// <summary>
    /// Listeners subscribe by this meter name, so renaming it stops collection of every instrument
    /// here.
    /// </summary>
    private const string _meterName = "Monitor.Core";

    private static readonly Meter _meter;

    private static readonly List<string> _instruments;

    /// <summary>
    /// Название для мониторинга
    /// </summary>
    public static string MeterName => _meterName;

    /// <summary>
    /// Спиоск всех метрик
    /// </summary>
    public static List<string> InstrumetNames => _instruments;

    //Описание метрик https://grafana.com/docs/grafana/latest/fundamentals/intro-to-metrics/#counter

    /// <summary>
    /// Метрики акторов
    /// </summary>
    public static readonly ActorMetrics ActorMetrics;

    /// <summary>
    /// Метрики ошибок
    /// </summary>
    public static readonly ErrorMetrics ErrorMetrics;

    /// <summary>
    /// Метрики сервисов
    /// </summary>
    public static readonly UniversalMetrics UniversalMetrics;

    /// <summary>
    /// Метрики роутеров
    /// </summary>
    public static readonly ActorRouterMetrics ActorRouterMetrics;

    /// <summary>
    /// Метрики для <see cref="GroupManager{T}"/>
    /// </summary>
    public static readonly GroupManagerMetrics GroupManagerMetrics;

    /// <summary>
    /// Метрики для <see cref="ConnectionManager"/>
    /// </summary>
    public static readonly ConnectionManagerMetrcs ConnectionManagerMetrcs;

    /// <summary>
    /// Метрики для <see cref="MonitoringInvokeAttribute"/>
    /// </summary>
    public static readonly MethodMonitoringMetrics MethodMonitoringMetrics;

    /// <summary>
    /// Метрики, собираемые из системных счетчиков
    /// </summary>
    public static readonly PerformanceMetrics PerformanceMetrics;

    /// <summary>
    /// All metric sets share one Meter, so instrument names must be unique across every set.
    /// </summary>
    static MonitorMetrics()
    {
        // The static constructor runs once, on first use of MonitorMetrics, so the meter and every
        // metric set are created together.
        _meter = new Meter(_meterName, "1.0.0");
        _instruments = new List<string>();

        ActorMetrics = new ActorMetrics(_meter);
        ErrorMetrics = new ErrorMetrics(_meter);
        UniversalMetrics = new UniversalMetrics(_meter);
        ActorRouterMetrics = new ActorRouterMetrics(_meter);
        GroupManagerMetrics = new GroupManagerMetrics(_meter);
        ConnectionManagerMetrcs = new ConnectionManagerMetrcs(_meter);
        MethodMonitoringMetrics = new MethodMonitoringMetrics(_meter);
        PerformanceMetrics = new PerformanceMetrics(_meter);

        // Names are collected only after every set is built, since each constructor fills its own
        // list.
        _instruments.AddRange(ActorMetrics.InstrumetNames);
        _instruments.AddRange(ErrorMetrics.InstrumetNames);
        _instruments.AddRange(UniversalMetrics.InstrumetNames);
        _instruments.AddRange(ActorRouterMetrics.InstrumetNames);
        _instruments.AddRange(GroupManagerMetrics.InstrumetNames);
        _instruments.AddRange(ConnectionManagerMetrcs.InstrumetNames);
        _instruments.AddRange(MethodMonitoringMetrics.InstrumetNames);
        _instruments.AddRange(PerformanceMetrics.InstrumetNames);
    }
}
