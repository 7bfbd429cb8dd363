/*
 * Base exception for migration failures; it carries only a message.
 */
using System;

namespace Welletec.Polynom.FastMigration.Contracts.Exceptions
{
    public class MigrationException : Exception
    {
        public MigrationException(string message) : base(message)
        {
        }
    }
}
