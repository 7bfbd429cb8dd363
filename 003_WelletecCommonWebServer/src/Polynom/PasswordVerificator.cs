/*
 * Verifies a password against a Base64 stored digest, using the algorithm name, the Base64 salt
 * and, for SCRAM, the iteration count held in PasswordDataDto. Unlike the Loodsman layout, the
 * stored bytes are the bare digest, and the salt and algorithm are stored apart from it. Each case
 * recomputes the digest from the password and salt and compares the bytes; an unrecognised
 * algorithm returns false.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Welletec.Common.Web.DataModels;
using System.Linq;

namespace Welletec.Common.Web.Server.Polynom
{
    internal static class PasswordVerificator
    {
        public static bool Verify(string password, string hash, PasswordDataDto passwordData)
        {
            // The hash is decoded before the algorithm check, so a non-Base64 value throws even
            // when the algorithm is unknown.
            var data = Convert.FromBase64String(hash);
            // Enum.TryParse is case-sensitive here and also accepts a numeric string, which maps
            // to the member with that value.
            if (!Enum.TryParse(passwordData.Algorithm, out PasswordHashVersion version))
            {
                return false;
            }

            using var stream = new MemoryStream(data, false);
            using var reader = new BinaryReader(stream);

            switch (version)
            {
                // The SHA-1 input is the UTF-16LE password bytes followed by the salt. Password
                // "ab" with a 4-byte salt hashes 8 bytes and must equal a 20-byte stored digest.
                case PasswordHashVersion.MsSqlSha1:
                    var passwordUnicodeArray = Encoding.Unicode.GetBytes(password);
                    var saltArray = Convert.FromBase64String(passwordData.Salt);
                    var concatenatedPasswordSaltUnicodeArray = ConcatArrays(passwordUnicodeArray, saltArray);

                    using (var sha1 = SHA1.Create())
                    {
                        if (sha1 is null)
                        {
                            return false;
                        }

                        var passwordUnicodeSha1Hash = sha1.ComputeHash(concatenatedPasswordSaltUnicodeArray);

                        return passwordUnicodeSha1Hash.SequenceEqual(data);
                    }

                // Same as above with SHA-512, so the stored digest must be 64 bytes.
                case PasswordHashVersion.MsSqlSha512:
                    var passwordUnicodeArraySha512 = Encoding.Unicode.GetBytes(password);
                    var saltArraySha512 = Convert.FromBase64String(passwordData.Salt);
                    var concatenatedPasswordSaltUnicodeArraySha512 = ConcatArrays(passwordUnicodeArraySha512, saltArraySha512);

                    using (var sha512 = SHA512.Create())
                    {
                        if (sha512 is null)
                        {
                            return false;
                        }

                        var passwordUnicodeSha512Hash = sha512.ComputeHash(concatenatedPasswordSaltUnicodeArraySha512);

                        return passwordUnicodeSha512Hash.SequenceEqual(data);
                    }


                // Unlike the MS SQL cases, the password is encoded as UTF-8 before the salt is
                // appended; an MD5 digest is 16 bytes.
                case PasswordHashVersion.PgSqlMd5:
                    var passwordArray = Encoding.UTF8.GetBytes(password);
                    var saltArrayPostgres = Convert.FromBase64String(passwordData.Salt);
                    var concatenatedPasswordSaltArray = ConcatArrays(passwordArray, saltArrayPostgres);

                    using (var md5 = MD5.Create())
                    {
                        if (md5 is null)
                        {
                            return false;
                        }

                        var passwordUnicodeMd5Hash = md5.ComputeHash(concatenatedPasswordSaltArray);

                        return passwordUnicodeMd5Hash.SequenceEqual(data);
                    }

                case PasswordHashVersion.PgNotHashed:
                    // The stored value is the Base64 of the plain UTF-8 password, compared with
                    // ordinal string equality.
                    return password == Encoding.UTF8.GetString(data);

                case PasswordHashVersion.PgSqlScramSha256:
                    {
                        var saltArrayScramSha = Convert.FromBase64String(passwordData.Salt);
                        // NFKC normalization makes compatibility-equivalent spellings of a
                        // password derive the same key.
                        var normalizedPassword = password.Normalize(NormalizationForm.FormKC);
                        // SaltedPassword comes from PBKDF2 with the stored iteration count; a
                        // count of zero or less makes Pbkdf2 throw.
                        var saltedPassword = Microsoft.AspNetCore.Cryptography.KeyDerivation.KeyDerivation.Pbkdf2(
                            normalizedPassword, saltArrayScramSha,
                            Microsoft.AspNetCore.Cryptography.KeyDerivation.KeyDerivationPrf.HMACSHA256,
                            passwordData.Iterations, 32);

                        using var hmacSha = new HMACSHA256(key: saltedPassword);
                        // The stored value must equal the 32-byte SCRAM ServerKey, which is
                        // HMAC-SHA256 keyed by SaltedPassword over the text "Server Key".
                        var serverKey = hmacSha.ComputeHash(Encoding.UTF8.GetBytes("Server Key"));
                        return serverKey.SequenceEqual(data);
                    }

                // Same SHA-1 construction as MsSqlSha1, but over UTF-8 password bytes rather than
                // UTF-16LE.
                case PasswordHashVersion.Oracle:
                    {
                        var passwordArrayOracle = Encoding.UTF8.GetBytes(password);
                        var saltArrayOracle = Convert.FromBase64String(passwordData.Salt);
                        var concatenatedPasswordSaltArrayOracle = ConcatArrays(passwordArrayOracle, saltArrayOracle);

                        using (var sha1 = SHA1.Create())
                        {
                            if (sha1 is null)
                            {
                                return false;
                            }

                            var passwordUnicodeSha1Hash = sha1.ComputeHash(concatenatedPasswordSaltArrayOracle);

                            return passwordUnicodeSha1Hash.SequenceEqual(data);
                        }
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Appends next after first in a new array; [1,2] and [3] give [1,2,3].
        /// </summary>
        private static byte[] ConcatArrays(byte[] first, byte[] next)
        {
            var result = new byte[first.Length + next.Length];
            first.CopyTo(result, 0);
            next.CopyTo(result, first.Length);
            return result;
        }
    }
}
