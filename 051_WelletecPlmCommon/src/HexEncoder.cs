using System;

namespace Welletec.Plm.Common;

/// <summary>
/// Simple class for handling hex conversions.
/// </summary>
public static class HexEncoder
{
    private const string HexChars = "0123456789ABCDEF";

    /// <summary>
    /// Encodes binary data value to a string.
    /// </summary>
    /// <param name="input">Binary data</param>
    /// <returns>Hex encoded value</returns>
    public static string Encode(byte[] input) => Encode(input, 0, input.Length);

    public static string Encode(byte[] input, int offset, int length)
    {
        // Each byte becomes two characters, so 3 bytes give a 6-character string.
        var buffer = new char[length * 2];
        var bytesWritten = Encode(input, offset, length, buffer);

        return new string(buffer, 0, bytesWritten);
    }

    /// <summary>
    /// Writes uppercase hex from output index 0 and returns the number of characters written;
    /// output must hold at least length * 2 characters.
    /// </summary>
    public static int Encode(byte[] input, int offset, int length, char[] output)
    {
        if (output.Length < length * 2)
            throw new ArgumentOutOfRangeException(nameof(output));

        var flippedBytes = 0;
        var outputPointer = 0;

        for (; flippedBytes < length; flippedBytes++)
        {
            // The high nibble comes first, so 0x3C becomes "3C".
            output[outputPointer++] = HexChars[(input[flippedBytes + offset] >> 4) & 0xF];
            output[outputPointer++] = HexChars[input[flippedBytes + offset] & 0xF];
        }

        return length * 2;
    }

    /// <summary>
    /// Decodes a string as a byte array from hex characters.
    /// </summary>
    /// <param name="hex">Hex value to be decoded</param>
    /// <returns>Byte array value</returns>
    public static byte[] Decode(string hex)
    {
        // An odd trailing character is dropped, so "ABC" decodes to a single byte, 0xAB.
        var bin = new byte[hex.Length / 2];
        Decode(hex, bin, 0);
        return bin;
    }

    /// <summary>
    /// outputBuffer must have room for hex.Length / 2 bytes starting at offset.
    /// </summary>
    public static void Decode(string hex, byte[] outputBuffer, int offset)
    {
        var hexChars = hex.Length / 2;
        for (var i = 0; i < hexChars; i++)
        {
            outputBuffer[i + offset] = (byte)((ParseHexChar(hex[i * 2]) << 4) + ParseHexChar(hex[i * 2 + 1]));
        }
    }

    private static int ParseHexChar(char c)
    {
        if (c is >= '0' and <= '9')
            return c - '0';
        if (c is >= 'A' and <= 'F')
            return c - 'A' + 10;
        if (c is >= 'a' and <= 'f')
            return c - 'a' + 10;
        // Characters outside 0-9, A-F and a-f decode as 0 rather than throwing.
        return 0;
    }
}
