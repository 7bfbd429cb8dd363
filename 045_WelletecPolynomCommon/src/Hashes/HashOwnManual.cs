/*
 * Hashes a string with two interleaved accumulators, one for even and one for odd characters, each
 * multiplying by 33 and XORing in the character; it then mixes them into one unsigned value, and
 * null gives 0.
 */
namespace Welletec.Polynom.Common.Hashes;

public static class HashOwnManual
{
    public static uint GetHashCodeFromString(string stringValue)
    {
        if (stringValue == null)
            return 0;

        var hash1 = 5381u;
        var hash2 = hash1;
        for (var i = 0; i < stringValue.Length; i += 2)
        {
            hash1 = (hash1 << 5) + hash1 ^ stringValue[i];
            if (i + 1 < stringValue.Length)
                hash2 = (hash2 << 5) + hash2 ^ stringValue[i + 1];
        }

        return hash1 + hash2 * 1566083941;
    }
}
