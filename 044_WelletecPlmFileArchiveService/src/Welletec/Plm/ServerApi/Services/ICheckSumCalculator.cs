/*
 * Computes a 64-bit checksum from either a stream or a byte array.
 */
namespace Welletec.Plm.ServerApi.Services
{
    public interface ICheckSumCalculator
    {
        long GetCheckSum(Stream content);
        long GetCheckSum(byte[] content);
    }
}
