/*
 * Holds a salt, an algorithm code, an iteration count and the resulting password hash, and
 * computes the hash by mapping the code to one of the IPasswordHashAlgorithm implementations. The
 * password constructor makes a fresh 4-byte salt and hashes with MsSqlSha512 at once. The
 * salt-based constructors only store their inputs, so Hash stays null until SetPassword is called
 * or Hash is assigned. Salt, code and iteration count are fixed after construction; only Hash
 * changes.
 */
using System;
using System.Security.Cryptography;

namespace Welletec.Polynom.Common.Security;

public struct PasswordHash
{
    /// <summary>
    /// Length of salts made by the password constructor; GetNonZeroBytes gives every byte a value
    /// from 1 to 255.
    /// </summary>
    private const int NewSaltLength = 4;

    /// <summary>
    /// Хеширует пароль с указанной солью
    /// </summary>
    /// <param name="salt">Соль</param>
    /// <param name="hashAlgorithmTypeCode">Код алгоритма</param>
    public PasswordHash(byte[] salt, PasswordHashAlgorithmType hashAlgorithmTypeCode)
        : this(salt, hashAlgorithmTypeCode, 0)
    {
    }

    /// <summary>
    /// Хеширует пароль с указанной солью
    /// </summary>
    /// <param name="salt">Соль</param>
    /// <param name="hashAlgorithmTypeCode">Код алгоритма</param>
    /// <param name="iterationsCount">Количество итераций (PBKDF2)</param>
    public PasswordHash(byte[] salt, PasswordHashAlgorithmType hashAlgorithmTypeCode, int iterationsCount)
    {
        // Clears every field first, so Hash starts null and the struct is fully assigned before
        // the properties are set.
        this = new PasswordHash();
        Salt = salt;
        HashAlgorithmTypeCode = hashAlgorithmTypeCode;
        IterationsCount = iterationsCount;
    }

    /// <summary>
    /// Хеширует пароль с созданием соли - текущий алгоритм SHA-512, та же соль совместно с PasswordHashAlgorithmType
    /// Устанавливать алгоритм явно - только для PgNotHashed, в остальных случаях - через SetPassword
    /// </summary>
    public PasswordHash(string password)
    {
        this = new PasswordHash();
        // A null or empty password leaves the default state: Salt and Hash null, IterationsCount 0
        // and the enum's default HashAlgorithmTypeCode, with no hash computed.
        if (string.IsNullOrEmpty(password))
            return;
        HashAlgorithmTypeCode = PasswordHashAlgorithmType.MsSqlSha512;
        // Salt must be set before SetPassword, which passes it to the algorithm.
        Salt = GenerateSalt();
        SetPassword(password);
    }

    private byte[] GenerateSalt()
    {
        return GenerateSalt(NewSaltLength);
    }

    private byte[] GenerateSalt(int maximumSaltLength)
    {
        // The argument is the exact salt length, not an upper bound.
        var salt = new byte[maximumSaltLength];
        using (var random = RandomNumberGenerator.Create())
        {
            random.GetNonZeroBytes(salt);

            return salt;
        }
    }

    /// <summary>
    /// Соль
    /// </summary>
    public byte[] Salt { get; }

    /// <summary>
    /// Код, определяющий алгоритм хеширования.
    /// </summary>
    public PasswordHashAlgorithmType HashAlgorithmTypeCode { get; }

    /// <summary>
    /// Хеш пароля
    /// </summary>
    public byte[] Hash { get; set; }

    /// <summary>
    /// Количество итераций для PBKDF2. 0 - не использовать PBKDF2, 
    /// </summary>
    public int IterationsCount { get; }

    /// <summary>
    /// Перевычислить хеш пароля для данной соли и алгоритма, указанного в HashAlgorithmTypeCode
    /// </summary>
    /// <param name="password"></param>
    public void SetPassword(string password)
    {
        // Because PasswordHash is a struct, only the instance this is called on gets the new Hash;
        // copies taken earlier keep the old one.
        IPasswordHashAlgorithm passwordHashAlgorithm = null;
        switch (HashAlgorithmTypeCode)
        {
            case PasswordHashAlgorithmType.MsSqlSha1:
                passwordHashAlgorithm = new MsHashAlgorithmSha1();
                break;
            case PasswordHashAlgorithmType.MsSqlSha512:
                passwordHashAlgorithm = new MsHashAlgorithmSha512();
                break;
            case PasswordHashAlgorithmType.PgSqlMd5:
                passwordHashAlgorithm = new PgHashAlgorithmMd5();
                break;
            case PasswordHashAlgorithmType.PgSqlScramSha256:
                passwordHashAlgorithm = new PgHashAlgorithmScramSha256();
                break;
            case PasswordHashAlgorithmType.PgNotHashed:
                passwordHashAlgorithm = new PgHashAlgorithmNotHashed();
                break;
            case PasswordHashAlgorithmType.Oracle:
                passwordHashAlgorithm = new OracleHashAlgorithm();
                break;
            case PasswordHashAlgorithmType.Cas:
                passwordHashAlgorithm = new CasAlgorithm();
                break;
        }

        // A code with no case above, including a value outside the enum's named members, ends here
        // with NotImplementedException and leaves Hash unchanged.
        if (passwordHashAlgorithm == null) 
            throw new NotImplementedException();
        // Of these algorithms only PgHashAlgorithmScramSha256 reads IterationsCount; the
        // two-argument constructor passes 0.
        Hash = passwordHashAlgorithm.ComputeHash(Salt, password, IterationsCount);
    }
}
