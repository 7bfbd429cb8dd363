/*
 * Base for the password hash algorithms, giving subclasses a factory that turns an algorithm name
 * into a new HashAlgorithm instance.
 */
using System;
using System.Security.Cryptography;

namespace Welletec.Polynom.Common.Security
{
    internal abstract class PasswordHashAlgorithm : IPasswordHashAlgorithm
    {
        /// <summary>
        /// Accepts only the exact, case-sensitive names MD5, SHA1 and SHA512; anything else throws
        /// ArgumentOutOfRangeException. Each call returns a new instance that the caller owns and
        /// must dispose, as every caller here does with using.
        /// </summary>
        protected HashAlgorithm GetHashAlgorithm(string algorithmName)
        {
            HashAlgorithm hashAlgorithm;
            switch (algorithmName)
            {
                case "MD5":
                    hashAlgorithm = MD5.Create();
                    break;
                case "SHA1":
                    hashAlgorithm = SHA1.Create();
                    break;
                case "SHA512":
                    hashAlgorithm = SHA512.Create();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(HashAlgorithmName));
            }

            return hashAlgorithm;
        }

        public abstract byte[] ComputeHash(byte[] salt, string password, int iterationCount);
    }
}
