using System;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.GARVANEX.Common.Crypt;

/// <summary>
/// Static helpers that hash the UTF-8 bytes of a string; the result is raw bytes, not hex text.
/// </summary>
public class ShaCoder
{

    private static void Example()
    {
        // Illustrative only; the hex conversion helper is on CommonFunc.
        byte[] targetHash = GetSha512Hash("Пример строки");
        
        // В реальном приложении вы бы преобразовали массив байтов в строку с помощью Convert.ToHexString (.NET 5+),
        // или BitConverter.ToString(hashBytes).Replace("-", "") (для .NET Core 3.1 и ниже)
        Console.WriteLine("SHA-512: {0}", CommonFunc.ByteArrayToHexString(targetHash));
    }

    /// <summary>
    /// Получение хэша из переданной строки с использованием алгоритма SHA256
    /// </summary>
    /// <param name="text">Входная строка для вычисления хэша</param>
    public static byte[] GetSha256Hash(string text)
    {
        using SHA256 hashAlgorithm = SHA256.Create();
        // Text is encoded as UTF-8, so the same characters always give the same hash on any
        // platform; a null text throws.
        byte[] data = Encoding.UTF8.GetBytes(text);
        // SHA-256 always returns 32 bytes.
        return hashAlgorithm.ComputeHash(data);
    }
    
    /// <summary>
    /// Получение хэша из переданной строки с использованием алгоритма SHA512
    /// </summary>
    /// <param name="text">Входная строка для вычисления хэша</param>
    public static byte[] GetSha512Hash(string text)
    {
        using SHA512 hashAlgorithm = SHA512.Create();
        byte[] data = Encoding.UTF8.GetBytes(text);
        // SHA-512 always returns 64 bytes.
        return hashAlgorithm.ComputeHash(data);
    }
}
