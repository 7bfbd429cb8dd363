/*
 * Checks a password against a Base64 stored value whose first four bytes are an Int32 algorithm
 * tag. For each known tag it recomputes the salted digest, rebuilds the complete stored layout
 * (tag, salt and digest, or tag, digest and salt), and compares it byte for byte with the decoded
 * value. Unknown tags return false.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.Common.Web.Server.Loodsman
{
    internal static class PasswordVerificator
    {
        public static bool Verify(string password, string hash)
        {
            // A non-Base64 value throws FormatException to the caller, and fewer than four decoded
            // bytes make ReadInt32 throw.
            var data = Convert.FromBase64String(hash);
            using var stream = new MemoryStream(data, false);
            using var reader = new BinaryReader(stream);

            var algorithmVersion = (PasswordHashVersion)reader.ReadInt32();
            switch (algorithmVersion)
            {
                // Expected layout: 4-byte tag, 4-byte salt, then the 20-byte SHA-1 of the UTF-16LE
                // password followed by the salt, 28 bytes in total.
                case PasswordHashVersion.SqlServer2005:
                    var salt = reader.ReadBytes(4);
                    using (var sha1 = SHA1.Create())
                    {
                        var passwordBytes = Encoding.Unicode.GetBytes(password);
                        sha1.TransformBlock(passwordBytes, 0, passwordBytes.Length, null, 0);
                        sha1.TransformFinalBlock(salt, 0, salt.Length);

                        using var stream1 = new MemoryStream(4 + salt.Length + sha1.Hash.Length);
                        using var writer = new BinaryWriter(stream1);
                        writer.Write(BitConverter.GetBytes((int)algorithmVersion));
                        writer.Write(salt);
                        writer.Write(sha1.Hash);
                        writer.Flush();
                        // Comparing the whole rebuilt array means the tag and salt must match as
                        // well, and any extra trailing bytes in the stored value yield false.
                        return stream1.ToArray().SequenceEqual(data);
                    }

                // Same scheme with SHA-512: 4 + 4 + 64 = 72 bytes.
                case PasswordHashVersion.SqlServer2012:
                    var salt512 = reader.ReadBytes(4);
                    using (var sha512 = SHA512.Create())
                    {
                        var passwordBytes = Encoding.Unicode.GetBytes(password);
                        sha512.TransformBlock(passwordBytes, 0, passwordBytes.Length, null, 0);
                        sha512.TransformFinalBlock(salt512, 0, salt512.Length);

                        using var stream1 = new MemoryStream(4 + salt512.Length + sha512.Hash.Length);
                        using var writer = new BinaryWriter(stream1);
                        writer.Write(BitConverter.GetBytes((int)algorithmVersion));
                        writer.Write(salt512);
                        writer.Write(sha512.Hash);
                        writer.Flush();
                        return stream1.ToArray().SequenceEqual(data);
                    }

                // These 20 bytes are skipped while reading, but the rebuilt buffer writes the
                // 20-byte SHA-1 digest in exactly this position, so the final comparison still
                // checks them.
                case PasswordHashVersion.Oracle11g:
                    _ = reader.ReadBytes(0x14);

                    // Второй столбец — соль из 10 байт.
                    var salt11g = reader.ReadBytes(10);
                    using (var sha1 = SHA1.Create())
                    {
                        // Хеш SHA1 пароля в кодировке Windows-1251, а не Unicode.
                        var passwordBytes = Encoding.GetEncoding(1251).GetBytes(password);
                        sha1.TransformBlock(passwordBytes, 0, passwordBytes.Length, null, 0);
                        sha1.TransformFinalBlock(salt11g, 0, salt11g.Length);

                        // Expected layout: 4-byte tag, 20-byte digest, 10-byte salt, 34 bytes in
                        // total.
                        using var stream1 = new MemoryStream(4 + sha1.Hash.Length + salt11g.Length);
                        using var writer = new BinaryWriter(stream1, Encoding.Unicode, true);
                        writer.Write(BitConverter.GetBytes((int)algorithmVersion));
                        writer.Write(sha1.Hash);
                        writer.Write(salt11g);
                        writer.Flush();
                        return stream1.ToArray().SequenceEqual(data);
                    }

                default:
                    return false;
            }
        }
    }
}
