/*
 * Computes a password hash as bytes from a salt, a password and an iteration count.
 */
namespace Welletec.Polynom.Common.Security
{
    public interface IPasswordHashAlgorithm
    {
        byte[] ComputeHash(byte[] salt, string password, int iterationCount);
    }
}
