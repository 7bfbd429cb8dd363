/*
 * Subtype of MigrationException, so handlers catching the base type also catch it.
 */
namespace Welletec.Polynom.FastMigration.Contracts.Exceptions
{
    public class UnexpectedStructureStateException : MigrationException
    {
        public UnexpectedStructureStateException(string message) : base(message)
        {
        }
    }
}
