using Welletec.Plm.Common;

namespace Welletec.Plm.ServerApi.Services
{
    /// <summary>
    /// CRC-32 checksum of a file's content, as the archive test reports it ("CRC-32").
    /// </summary>
    public class Crc32Calculator : ICheckSumCalculator
    {
        public long GetCheckSum(Stream content) => Crc32.ComputeHash(content);

        public long GetCheckSum(byte[] content) => Crc32.ComputeHash(content);
    }
}
