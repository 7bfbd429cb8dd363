namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// One sample of a running process: memory in bytes, CPU in percent of the process and of
    /// the whole computer. A figure that could not be read stays null.
    /// </summary>
    public class ProcInfo
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public long? PrivateMemorySize64 { get; set; }
        public long? VirtualMemorySize64 { get; set; }
        public int? CpuPercent { get; set; }
        public int? CpuPercentTotal { get; set; }
        public int? ThreadCount { get; set; }
        public double? MemPercent { get; set; }
    }
}
