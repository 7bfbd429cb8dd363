/*
 * Converts strings to and from bytes with Windows code page 1251, held in Current; the
 * two-argument GetBytes lets a caller supply another encoding.
 */
using System.Text;

namespace Welletec.Plm.Common;

public static class CurrentEncoding
{
    public static Encoding Current { get; } = Encoding.GetEncoding(Cp1251);
    private const int Cp1251 = 1251;

    public static string GetString(byte[] bytes)
    {
        return Current.GetString(bytes);
    }

    public static byte[] GetBytes(string s)
    {
        return GetBytes(s, Current);
    }

    public static byte[] GetBytes(string s, Encoding encoding)
    {
        return encoding.GetBytes(s);
    }
}
