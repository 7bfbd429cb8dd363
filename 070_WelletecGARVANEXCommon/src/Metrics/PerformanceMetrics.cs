using System.Diagnostics.Metrics;

namespace Welletec.GARVANEX.Common.Metrics;

/// <summary>
/// Метрики, собираемые из системных счетчиков
/// </summary>
public class PerformanceMetrics : BaseMetrics
{
    /// <summary>
    ///  Данные дла ленивой метрики - количество потоков в системе `Threads` процесса 
    /// </summary>
    private readonly ObservableGauge<int> _threadCount;

    /// <summary>
    ///  Данные дла ленивой метрики - количество доступных рабочих потоков .Net
    /// </summary>
    private readonly ObservableGauge<int> _workerAvailableCount;

    /// <summary>
    ///  Данные дла ленивой метрики - количество доступных потоков ввода\вывода .Net
    /// </summary>
    private readonly ObservableGauge<int> _ioAvailableCount;

    /// <summary>
    ///  Данные дла ленивой метрики - использование CPU процессом
    /// </summary>
    private readonly ObservableGauge<int> _cpuUsage;

    /// <summary>
    ///  Данные дла ленивой метрики - использование CPU всей системой
    /// </summary>
    private readonly ObservableGauge<int> _cpuTotal;

    /// <summary>
    ///  Данные дла ленивой метрики - рабочий набор (наиболее точное представление того, сколько памяти использует процесс) 
    /// </summary>
    private readonly ObservableGauge<long> _privateMemory;

    /// <summary>
    ///   Данные дла ленивой метрики - виртуальной памяти (виртуальная память используется процессом и потоками)
    /// </summary>
    private readonly ObservableGauge<long> _virtualMemory;


    /// <summary>
    /// Список характеристик для ленивой метрики 
    /// </summary>
    private int _currentThreadCount;
    /// <summary>
    /// These fields hold the last values given to UpdateMetrics; the gauges report them as they are
    /// and measure nothing themselves.
    /// </summary>
    private int _currentworkerAvailableCount;
    private int _currentIOAvailableCount;
    private int _currentCpuUsage;
    private int _currentCpuTotal;
    private long _currentPrivateMemory;
    private long _currentVirtualMemory;
    /// <summary>
    /// One lock covers all fields, so UpdateMetrics replaces them as a set and a gauge read never
    /// sees a half-written update.
    /// </summary>
    private readonly object _lock = new object();

    public PerformanceMetrics(Meter meter): base(meter)
    {
        // These gauges carry no tags, so each reports one value for the whole process.
        _threadCount = meter.CreateObservableGauge<int>("performance.thread.count", GetThreadCount, "threads", "Количество потоков в системе связанных с процессом");
        _instrumentNames.Add(_threadCount.Name);

        _workerAvailableCount = meter.CreateObservableGauge<int>("performance.worker.available", GetWorkerAvailableCount,"threads", "Количество рабочих потоков (.Net)");
        _instrumentNames.Add(_workerAvailableCount.Name);

        _ioAvailableCount = meter.CreateObservableGauge<int>("performance.io.available.count", GetIOAvailableCount, "threads", "Количество потоков ввода/вывода (.Net)");
        _instrumentNames.Add(_ioAvailableCount.Name); 
        
        _cpuUsage = meter.CreateObservableGauge<int>("performance.cpu.usage", GetCpuUsage,"prc", "Использование CPU процессом");
        _instrumentNames.Add(_cpuUsage.Name);

        _cpuTotal = meter.CreateObservableGauge<int>("performance.cpu.total", GetCpuTotal,"prc", "Использование CPU системой");
        _instrumentNames.Add(_cpuTotal.Name);

        _privateMemory = meter.CreateObservableGauge<long>("performance.memory.private", GetPrivateMemory,"Byte", "Память (рабочий набор)");
        _instrumentNames.Add(_privateMemory.Name);

        _virtualMemory = meter.CreateObservableGauge<long>("performance.memory.virtual", GetVirtualMemory,"Byte", "Использование виртуальной памяти");
        _instrumentNames.Add(_virtualMemory.Name);
    }

    #region Observable instruments
    

    /// <summary>
    /// The lock is held across yield until the listener finishes enumerating; UpdateMetrics waits
    /// during that time.
    /// </summary>
    private IEnumerable<Measurement<int>> GetThreadCount()
    {
        lock (_lock)
        {
            yield  return new Measurement<int>(_currentThreadCount);
        }
    }

    private IEnumerable<Measurement<int>> GetIOAvailableCount()
    {
        lock (_lock)
        {
            yield return new Measurement<int>(_currentIOAvailableCount);
        }
    }

    private IEnumerable<Measurement<int>> GetWorkerAvailableCount()
    {
        lock (_lock)
        {
            yield return new Measurement<int>(_currentworkerAvailableCount);
        }
    }

    private IEnumerable<Measurement<int>> GetCpuUsage()
    {
        lock (_lock)
        {
            yield return new Measurement<int>(_currentCpuUsage);
        }
    }

    private IEnumerable<Measurement<int>> GetCpuTotal()
    {
        lock (_lock)
        {
            yield return new Measurement<int>(_currentCpuTotal);
        }
    }

    private IEnumerable<Measurement<long>> GetPrivateMemory()
    {
        lock (_lock)
        {
            yield return new Measurement<long>(_currentPrivateMemory);
        }
    }

    private IEnumerable<Measurement<long>> GetVirtualMemory()
    {
        lock (_lock)
        {
            yield return new Measurement<long>(_currentVirtualMemory);
        }
    }

    #endregion
    /// <summary>
    /// Обновить данные по счетчикам
    /// </summary>
    /// <param name="threadCount"></param>
    /// <param name="workerAvailableCount"></param>
    /// <param name="ioAvailableCount"></param>
    /// <param name="cpuUsage"></param>
    /// <param name="cpuTotal"></param>
    /// <param name="privateMemory"></param>
    /// <param name="virtualMemory"></param>
    public void UpdateMetrics(int threadCount, int workerAvailableCount, int ioAvailableCount, int cpuUsage, int cpuTotal, long privateMemory, long virtualMemory)
    {
        // Values are stored as given, with no range check; the unit "prc" suggests the CPU values
        // are percentages.
        lock (_lock)
        {
            _currentThreadCount = threadCount;
            _currentworkerAvailableCount = workerAvailableCount;
            _currentIOAvailableCount = ioAvailableCount;
            _currentCpuUsage = cpuUsage;
            _currentCpuTotal = cpuTotal;
            _currentPrivateMemory = privateMemory;
            _currentVirtualMemory = virtualMemory;
        }
    }

    /// <inheritdoc/>
    public override void InitInstruments(string[]? tags = null)
    {
        // Until the first UpdateMetrics call every gauge reports 0.
        UpdateMetrics(0, 0, 0, 0, 0, 0, 0);
    }
}
