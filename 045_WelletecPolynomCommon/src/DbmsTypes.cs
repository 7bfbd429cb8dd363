namespace Welletec.Polynom.Common
{
    /// <summary>
    /// Типы целевых СУБД
    /// </summary>
    public enum DbmsTypes
    {
        /// <summary>
        /// Implicit numbering from zero, so inserting a member shifts every value after it.
        /// </summary>
        SqlServer,
        PostgreSql,
        Oracle,
        /// <summary>
        /// Another name of SqlServer.
        /// </summary>
        MsSql = SqlServer
    }
}
