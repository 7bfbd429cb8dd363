namespace Welletec.Polynom.Common.Security
{
    public enum PasswordHashAlgorithmType
    {
        /// <summary>
        /// Implicit numbering from zero, so inserting a member shifts every value after it.
        /// </summary>
        MsSqlSha1,
        MsSqlSha512,
        PgSqlMd5,
        PgNotHashed,
        PgSqlScramSha256, // SCRAM
        Oracle,
        Cas,
        // Members the application server's callers use.
        Polynom1
    }
}
