/*
 * Declares a MigrationException subtype whose only constructor passes its message to the base.
 */
namespace Welletec.Polynom.FastMigration.Contracts.Exceptions;

public class NotInstalledDotNetVersionsException : MigrationException
{
    public NotInstalledDotNetVersionsException(string message)
        : base(message)
    {
    }
}
