/*
 * Gathers process, GC, thread-pool, system, TCP and actor-system figures into a
 * DiagnosticSnapshot, renders it as a fixed-layout text report, and saves the report in the temp
 * folder. Subclasses must supply the actor-system list and a version string, and may override the
 * two database counts, which otherwise return -1. TCP connections are counted by running an OS
 * command-line tool and parsing its output, and any failure there yields -1. GetSnapshot assembles
 * the figures, GetSnapshotText formats them, and ExportSnapshotToTextAndSave writes the file and
 * returns its path.
 */
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common.Diagnostics;

/// <summary>
/// Агент для сбора подробной диагностики
/// </summary>
public abstract partial class DiagnosticProviderBase
{
    protected readonly ILogger _logger;
    public event EventHandler<DiagnosticSnapshot>? SnapshotCollected;
    protected readonly object _actorCountLock = new();
    List<string> _shapshotFiles = [];

    protected DiagnosticProviderBase(ILogger logger)
    {
        _logger = logger;
    }
    
    #region Абстрактные методы (для переопределения)
    
    /// <summary>
    /// Возвращает список мониторимых акторных систем
    /// </summary>
    protected abstract List<ActorSystemInformation> GetActorSystemInfo();
    
    /// <summary>
    /// Возвращает версию Proto.Actor (если доступно)
    /// </summary>
    protected abstract string GetProtoActorVersionCore();
    #endregion
    
    #region Виртуальные методы (можно переопределить)
    
    /// <summary>
    /// Возвращает количество активных соединений с БД из протокола
    /// </summary>
    protected virtual int GetActiveDbConnectionsCore() => -1;
    
    /// <summary>
    /// Возвращает количество агентов в БД
    /// </summary>
    protected virtual int GetActiveAgentsCountCore() => -1;
    #endregion
    
    #region Сбор информации о TCP-соединениях
    
    /// <summary>
    /// Получает количество TCP-соединений процесса
    /// </summary>
    public int GetTcpConnectionsCount()
    {
        // Errors are handled at two levels. The Core method turns its own failures into -1, and
        // this wrapper logs anything else and also returns -1. Callers therefore treat -1 as
        // "unknown", never as a real count.
        try
        {
            return GetTcpConnectionsCountCore();
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Ошибка получения количества TCP-соединений");
            return -1;
        }
    }
    
    private int GetTcpConnectionsCountCore()
    {
        try
        {
            int pid = Environment.ProcessId;
            
            // Only Windows and Linux are handled. Any other OS gets -1 without running a tool.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return GetTcpConnectionsWindows(pid);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return GetTcpConnectionsLinux(pid);
            }
            return -1;
        }
        catch
        {
            return -1;
        }
    }
    
    private int GetTcpConnectionsWindows(int pid)
    {
        // Redirecting standard output requires UseShellExecute to be false. CreateNoWindow keeps
        // the console tool from showing a window.
        using var process = Process.Start(new ProcessStartInfo
        {
            FileName = "netstat",
            Arguments = "-ano",
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            StandardOutputEncoding = Encoding.UTF8
        });
        if (process == null) return -1;

        // Output is read to the end before waiting, so the child cannot block on a full pipe while
        // this thread waits for it to exit.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit(5000);
        
        // If the tool has not exited within the five seconds, reading ExitCode throws. The
        // surrounding catch in the Core method then turns that into -1.
        if (process.ExitCode != 0) return -1;
        
        var lines = output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        int count = 0;
        foreach (var line in lines)
        {
            if (line.Contains("ESTABLISHED"))
            {
                var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // The last whitespace-separated column of a netstat row is the owning PID. For
                // example, a row of protocol, local endpoint, remote endpoint, state and 1234
                // splits into five parts, and it counts when the current process id is 1234.
                if (parts.Length >= 5 && int.TryParse(parts[^1], out int owningPid) && owningPid == pid)
                {
                    count++;
                }
            }
        }
        return count;
    }
    
    private int GetTcpConnectionsLinux(int pid)
    {
        using var process = Process.Start(new ProcessStartInfo
        {
            FileName = "ss",
            Arguments = "-tunp",
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            StandardOutputEncoding = Encoding.UTF8
        });

        if (process == null) return -1;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit(5000);
        if (process.ExitCode != 0) return -1;

        var lines = output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        int count = 0;
        foreach (var line in lines)
        {
            // The tool's state column uses "ESTAB", and UDP rows from the -u flag are counted only
            // if they carry that text.
            if (line.Contains("ESTAB"))
            {
                // A row is matched by substring search of the process column for either the "pid="
                // form or the comma-delimited form of the id.
                if (line.Contains($"pid={pid}") ||
                    line.Contains($",{pid},"))
                {
                    count++;
                }
            }
        }
        return count;
    }
    #endregion
    
    #region Полный снимок диагностики
    
    /// <summary>
    /// Получает информацию о процессе
    /// </summary>
    public virtual ProcessInfo GetProcessInfo()
    {
        // Memory sizes are divided with integer arithmetic before being stored as double, so they
        // are whole megabytes. For example, 1,610,612,736 bytes becomes 1536.
        var process = Process.GetCurrentProcess();
        return new ProcessInfo
        {
            ProcessId = process.Id,
            ProcessName = process.ProcessName,
            ThreadCount = process.Threads.Count,
            WorkingSetMB = process.WorkingSet64 / 1024 / 1024,
            PrivateMemoryMB = process.PrivateMemorySize64 / 1024 / 1024,
            VirtualMemoryMB = process.VirtualMemorySize64 / 1024 / 1024,
            PagedMemoryMB = process.PagedMemorySize64 / 1024 / 1024,
            TotalProcessorTimeSeconds = process.TotalProcessorTime.TotalSeconds,
            UserProcessorTimeSeconds = process.UserProcessorTime.TotalSeconds,
            PrivilegedProcessorTimeSeconds = process.PrivilegedProcessorTime.TotalSeconds,
            StartTime = process.StartTime,
            SessionId = process.SessionId,
            BasePriority = process.BasePriority,
            PriorityClass = process.PriorityClass.ToString(),
            HandleCount = process.HandleCount,
        };
    }

    /// <summary>
    /// Получает информацию о пуле потоков
    /// </summary>
    public virtual ThreadPoolInfo GetThreadPoolInfo()
    {
        // Used threads are derived as maximum minus available. For example, a maximum of 32767
        // with 32760 available gives 7 used. The utilization is 7*100/32767, which truncates to 0
        // in integer division.
        ThreadPool.GetAvailableThreads(out var workerThreads, out var ioThreads);
        ThreadPool.GetMinThreads(out var minWorker, out var minIo);
        ThreadPool.GetMaxThreads(out var maxWorker, out var maxIo);
        var pendingWorkItems = ThreadPool.PendingWorkItemCount;
        return new ThreadPoolInfo
        {
            AvailableWorkerThreads = workerThreads,
            AvailableIOThreads = ioThreads,
            MinWorkerThreads = minWorker,
            MinIOThreads = minIo,
            MaxWorkerThreads = maxWorker,
            MaxIOThreads = maxIo,
            UsedWorkerThreads = maxWorker - workerThreads,
            UsedIOThreads = maxIo - ioThreads,
            WorkerUtilizationPercent = maxWorker > 0 ? (maxWorker - workerThreads) * 100 / maxWorker : 0,
            IOUtilizationPercent = maxIo > 0 ? (maxIo - ioThreads) * 100 / maxIo : 0,
            PendingWorkItems = pendingWorkItems,
        };
    }

    /// <summary>
    /// Получает информацию о системе
    /// </summary>
    public virtual SystemInfo GetSystemInfo()
    {
        // The GC-reported available memory is converted with double division. For example,
        // 17,179,869,184 bytes becomes 16.0 GB.
        GCMemoryInfo gcMemoryInfo = GC.GetGCMemoryInfo();
        return new SystemInfo
        {
            OSPlatform = RuntimeInformation.OSDescription,
            OSArchitecture = RuntimeInformation.OSArchitecture.ToString(),
            ProcessArchitecture = RuntimeInformation.ProcessArchitecture.ToString(),
            FrameworkDescription = RuntimeInformation.FrameworkDescription,
            MachineName = Environment.MachineName,
            ProcessorCount = Environment.ProcessorCount,
            Is64BitProcess = Environment.Is64BitProcess,
            Is64BitOperatingSystem = Environment.Is64BitOperatingSystem,
            OSVersion = Environment.OSVersion.ToString(),
            UserName = Environment.UserName,
            UserDomainName = Environment.UserDomainName,
            CurrentDirectory = Environment.CurrentDirectory,
            SystemDirectory = Environment.SystemDirectory,
            CommandLine = Environment.CommandLine,
            TotalMemoryGB = gcMemoryInfo.TotalAvailableMemoryBytes / 1024.0 / 1024.0 / 1024.0
        };
    }

    /// <summary>
    /// Получает полный снимок диагностики
    /// </summary>
    public virtual DiagnosticSnapshot GetSnapshot()
    {
        // The per-system channel and actor counts are summed, so an empty list gives totals of 0.
        var actorSystemsInfo = GetActorSystemInfo();
        var totalChannels = actorSystemsInfo.Sum(i => i.GrpcChannelCount);
        var totalActors = actorSystemsInfo.Sum(i => i.ActorCount);

        // The timestamp is local time and appears in the report header.
        var snapshot = new DiagnosticSnapshot
        {
            Timestamp = DateTime.Now,
            Process = GetProcessInfo(),
            Gc = GetGcInfo(),
            ThreadPool = GetThreadPoolInfo(),
            System = GetSystemInfo(),
            ActorSystemInfo = actorSystemsInfo,
            TcpConnections = GetTcpConnectionsCount(),
            ProtoActorVersion = GetProtoActorVersionCore(),
            ActiveDbConnections = GetActiveDbConnectionsCore(),
            ActiveAgentsCount = GetActiveAgentsCountCore(),
            GrpcChannelCount = totalChannels,
            ActorCount = totalActors,
            ChannelsPerConnection = GetTcpConnectionsCount() > 0 
                ? (double)totalChannels / GetTcpConnectionsCount() 
                : 0
        };
        return snapshot;
    }

    /// <summary>
    /// Возвращает снимок в человекочитаемом виде
    /// </summary>
    /// <returns>Отчет в текстовом формате</returns>
    public string GetSnapshotText(DiagnosticSnapshot snapshot)
    {
        // "=".PadRight(80, '=') produces an 80-character rule. The 40-character dashes under each
        // section are made the same way.
        var sb = new StringBuilder();
        sb.AppendLine("=".PadRight(80, '='));
        sb.AppendLine($"⚡ ДИАГНОСТИКА СИСТЕМЫ - {snapshot.Timestamp:yyyy-MM-dd HH:mm:ss}");
        sb.AppendLine("=".PadRight(80, '='));
        sb.AppendLine();

        sb.AppendLine("📌 СИСТЕМА");
        sb.AppendLine("-".PadRight(40, '-'));
        // Null-conditional access leaves a value blank in the report when a sub-object is null,
        // instead of throwing.
        sb.AppendLine($"  OS:           {snapshot.System?.OSPlatform}");
        sb.AppendLine($"  .NET:         {snapshot.System?.FrameworkDescription}");
        sb.AppendLine($"  CPU:          {snapshot.System?.ProcessorCount} ядер");
        sb.AppendLine($"  Архитектура:  {snapshot.System?.OSArchitecture}");
        sb.AppendLine($"  Память:       {snapshot.System?.TotalMemoryGB:F1} ГБ");
        sb.AppendLine();
        
        sb.AppendLine("📌 ПРОЦЕСС");
        sb.AppendLine("-".PadRight(40, '-'));
        sb.AppendLine($"  PID:          {snapshot.Process?.ProcessId}");
        sb.AppendLine($"  Имя:          {snapshot.Process?.ProcessName}");
        sb.AppendLine($"  Потоков:      {snapshot.Process?.ThreadCount}");
        sb.AppendLine($"  Хендлов:      {snapshot.Process?.HandleCount}");
        sb.AppendLine($"  Приоритет:    {snapshot.Process?.PriorityClass}");
        sb.AppendLine($"  Время CPU:    {snapshot.Process?.TotalProcessorTimeSeconds:F1} сек");
        sb.AppendLine();

        sb.AppendLine("📌 ПАМЯТЬ");
        sb.AppendLine("-".PadRight(40, '-'));
        sb.AppendLine($"  Working Set:  {snapshot.Process?.WorkingSetMB:F0} МБ");
        sb.AppendLine($"  Private:      {snapshot.Process?.PrivateMemoryMB:F0} МБ");
        sb.AppendLine($"  GC Total:     {snapshot.Gc?.TotalMemoryMB:F0} МБ");
        sb.AppendLine($"  Heap Size:    {snapshot.Gc?.HeapSizeMB:F0} МБ");
        sb.AppendLine($"  Fragmented:   {snapshot.Gc?.FragmentedMemoryMB:F0} МБ");
        sb.AppendLine($"  Memory Load:  {snapshot.Gc?.MemoryLoad}%");

        sb.AppendLine("  GC Collections:");
        sb.AppendLine($"    Gen0:      {snapshot.Gc?.Gen0Collections}");
        sb.AppendLine($"    Gen1:      {snapshot.Gc?.Gen1Collections}");
        sb.AppendLine($"    Gen2:      {snapshot.Gc?.Gen2Collections}");

        sb.AppendLine("  GC Generation Size:");
        sb.AppendLine($"    Gen0:      {snapshot.Gc?.Gen0SizeMB:F0} МБ");
        sb.AppendLine($"    Gen1:      {snapshot.Gc?.Gen1SizeMB:F0} МБ");
        sb.AppendLine($"    Gen2:      {snapshot.Gc?.Gen2SizeMB:F0} МБ");

        // The pause line is printed only when the percentage is positive. A null Gc makes the
        // comparison false and also omits it.
        if (snapshot.Gc?.PauseTimePercentage > 0)
        {
            sb.AppendLine($"  GC Pause:    {snapshot.Gc?.PauseTimePercentage:F1}%");
        }
        sb.AppendLine();

        sb.AppendLine("📌 ПУЛ ПОТОКОВ");
        sb.AppendLine("-".PadRight(40, '-'));
        sb.AppendLine($"  Рабочих:");
        sb.AppendLine($"    Доступно:   {snapshot.ThreadPool?.AvailableWorkerThreads}");
        sb.AppendLine($"    Используется: {snapshot.ThreadPool?.UsedWorkerThreads}");
        sb.AppendLine($"    Максимум:  {snapshot.ThreadPool?.MaxWorkerThreads}");
        sb.AppendLine($"    Загрузка:  {snapshot.ThreadPool?.WorkerUtilizationPercent}%");
        sb.AppendLine($"  IO:");
        sb.AppendLine($"    Доступно:   {snapshot.ThreadPool?.AvailableIOThreads}");
        sb.AppendLine($"    Загрузка:  {snapshot.ThreadPool?.IOUtilizationPercent}%");
        sb.AppendLine($"  Ожидающих:    {snapshot.ThreadPool?.PendingWorkItems}");
        sb.AppendLine();

        sb.AppendLine("📌 gRPC");
        sb.AppendLine("-".PadRight(40, '-'));
        sb.AppendLine($"  Каналов:     {snapshot.GrpcChannelCount:N0}");
        // Each actor system is listed under the total with its own channel count. The list
        // defaults to empty, but GetSnapshot replaces it with whatever the subclass returns.
        foreach (var sysInfo in snapshot.ActorSystemInfo)
        {
            sb.AppendLine($"      {sysInfo.Name}: {sysInfo.GrpcChannelCount:N0}");
        }
        sb.AppendLine($"  TCP-соединений: {snapshot.TcpConnections:N0}");
        sb.AppendLine($"  Соотношение: {snapshot.ChannelsPerConnection:F1}");
        // The warning uses the same ratio threshold of 10 that the collector's anomaly check uses.
        if (snapshot.ChannelsPerConnection > 10)
        {
            sb.AppendLine($"  ⚠️ ВНИМАНИЕ! Каналов в {snapshot.ChannelsPerConnection:F0} раз больше чем TCP-соединений!");
        }
        sb.AppendLine();

        sb.AppendLine("📌 АКТОРЫ");
        sb.AppendLine("-".PadRight(40, '-'));
        sb.AppendLine($"  Акторов:     {snapshot.ActorCount:N0}");
        foreach (var sysInfo in snapshot.ActorSystemInfo)
        {
            sb.AppendLine($"     {sysInfo.Name}: {sysInfo.ActorCount:N0}");
        }
        // A null version from the subclass is shown as N/A.
        sb.AppendLine($"  Proto.Actor: {snapshot.ProtoActorVersion ?? "N/A"}");
        sb.AppendLine();
        
        sb.AppendLine("📌 ДОПОЛНИТЕЛЬНО");
        sb.AppendLine("-".PadRight(40, '-'));
        // When the subclass does not override these counts, their default of -1 is printed as is.
        sb.AppendLine($"  Активных агентов в БД: {snapshot.ActiveAgentsCount}");
        sb.AppendLine($"  Активных соединений с БД: {snapshot.ActiveDbConnections}");

        sb.AppendLine("=".PadRight(80, '='));
        // This is the time the report text was built, which can differ from the snapshot timestamp
        // in the header.
        sb.AppendLine($"📁 Файл создан: {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
        sb.AppendLine("=".PadRight(80, '='));
        return sb.ToString();
    }

    /// <summary>
    /// Создаёт снимок и сохраняет файл с диагностикой
    /// </summary>
    public string ExportSnapshotToTextAndSave(DiagnosticSnapshot snapshot, string prefix)
    {
        // The file name has one-second resolution. Two exports with the same prefix in the same
        // second produce the same path, and WriteAllText replaces the earlier file.
        var report = GetSnapshotText(snapshot);
        var fileName = $"{prefix}_diagnostic_{DateTime.Now:yyyyMMdd_HHmmss}.txt";
        // Files go to the user's temp folder, and the returned full path is what the collector
        // records.
        var filePath = Path.Combine(Path.GetTempPath(), fileName);
        File.WriteAllText(filePath, report, Encoding.UTF8);
        _logger.LogInformation("Диагностика сохранена в " + filePath);
        return filePath;
    }
    #endregion
}

/// <summary>
/// Holds process figures filled by GetProcessInfo. The MB values are whole megabytes despite the
/// double type.
/// </summary>
public class ProcessInfo
{
    public int ProcessId { get; set; }
    public string ProcessName { get; set; }
    public int ThreadCount { get; set; }
    public double WorkingSetMB { get; set; }
    public double PrivateMemoryMB { get; set; }
    public double VirtualMemoryMB { get; set; }
    public double PagedMemoryMB { get; set; }
    public double TotalProcessorTimeSeconds { get; set; }
    public double UserProcessorTimeSeconds { get; set; }
    public double PrivilegedProcessorTimeSeconds { get; set; }
    public DateTime StartTime { get; set; }
    public int SessionId { get; set; }
    public int BasePriority { get; set; }
    public string PriorityClass { get; set; }
    public int HandleCount { get; set; }
}

/// <summary>
/// Holds GC figures. GetSnapshotText reads its collection counts, sizes, memory load and pause
/// percentage.
/// </summary>
public class GcInfo
{
    public long TotalMemoryMB { get; set; }
    public int Gen0Collections { get; set; }
    public int Gen1Collections { get; set; }
    public int Gen2Collections { get; set; }
    public long Gen0SizeMB { get; set; }
    public long Gen1SizeMB { get; set; }
    public long Gen2SizeMB { get; set; }
    public long FragmentedMemoryMB { get; set; }
    public long HeapSizeMB { get; set; }
    public long TotalAvailableMemoryMB { get; set; }
    public int MemoryLoad { get; set; }
    public double PauseTimePercentage { get; set; }
    public long Index { get; set; }
    public int Generation { get; set; }
    public bool Compacted { get; set; }
    public int CompactedCount { get; set; }
    public int CompactedSinceLastSnapshot { get; set; }
    public bool Concurrent { get; set; }
}

/// <summary>
/// The used and utilization values are derived in GetThreadPoolInfo rather than read from the
/// runtime.
/// </summary>
public class ThreadPoolInfo
{
    public int AvailableWorkerThreads { get; set; }
    public int AvailableIOThreads { get; set; }
    public int MinWorkerThreads { get; set; }
    public int MinIOThreads { get; set; }
    public int MaxWorkerThreads { get; set; }
    public int MaxIOThreads { get; set; }
    public int UsedWorkerThreads { get; set; }
    public int UsedIOThreads { get; set; }
    public int WorkerUtilizationPercent { get; set; }
    public int IOUtilizationPercent { get; set; }
    public long PendingWorkItems { get; set; }
}

/// <summary>
/// TotalMemoryGB holds the GC's view of available memory, not the installed physical total.
/// </summary>
public class SystemInfo
{
    public string OSPlatform { get; set; }         
    public string OSArchitecture { get; set; }
    public string ProcessArchitecture { get; set; }
    public string FrameworkDescription { get; set; }
    public string MachineName { get; set; }
    public int ProcessorCount { get; set; }
    public bool Is64BitProcess { get; set; }
    public bool Is64BitOperatingSystem { get; set; }
    public string OSVersion { get; set; }
    public string UserName { get; set; }
    public string UserDomainName { get; set; }
    public string CurrentDirectory { get; set; }
    public string SystemDirectory { get; set; }
    public string CommandLine { get; set; }
    public double TotalMemoryGB { get; set; }
}

/// <summary>
/// ChannelsPerConnection is 0 whenever the TCP count is 0 or unknown. ActorSystemInfo starts as an
/// empty list, so report loops can enumerate a freshly created instance.
/// </summary>
public class DiagnosticSnapshot
{
    public DateTime Timestamp { get; set; }
    public ProcessInfo Process { get; set; }
    public GcInfo Gc { get; set; }
    public ThreadPoolInfo ThreadPool { get; set; }
    public SystemInfo System { get; set; }
    public int GrpcChannelCount { get; set; }
    public int TcpConnections { get; set; }
    public int ActorCount { get; set; }
    public string ProtoActorVersion { get; set; }
    public int ActiveDbConnections { get; set; }
    public int ActiveAgentsCount { get; set; }
    public double ChannelsPerConnection { get; set; }
    public List<ActorSystemInformation> ActorSystemInfo { get; set; } = [];
}
