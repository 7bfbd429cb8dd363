/*
 * Computes 32-bit and 64-bit hashes by XORing in each byte and then multiplying by the given
 * constant, starting from zero.
 */
namespace Welletec.Polynom.Common.Hashes;

public static class Fnv1A
{
    public static int ComputeHash32(byte[] bytes)
    {
        const uint magicPrime = 0x01000193u;
        const uint offsetBasis = 0u;
        var hash = offsetBasis;
        // A null array hashes to zero like an empty one, and leading zero bytes keep the hash at
        // zero.
        if (bytes != null)
            foreach (var b1 in bytes)
            {
                hash = hash ^ b1;
                hash = hash * magicPrime;
            }

        return (int)hash;
    }

    public static long ComputeHash64(byte[] bytes)
    {
        const ulong magicPrime = 3074457345618258799ul;
        const ulong offsetBasis = 0ul;
        var hash = offsetBasis;
        if (bytes != null)
            foreach (var b1 in bytes)
            {
                hash = hash ^ b1;
                hash = hash * magicPrime;
            }

        return (long)hash;
    }
}
