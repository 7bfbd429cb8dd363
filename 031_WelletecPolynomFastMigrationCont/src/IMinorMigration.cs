/*
 * Contract for one minor migration: identifying metadata, a composite FullNumber and Version, and
 * a Run action against a named storage with credentials.
 */
using System;

namespace Welletec.Polynom.FastMigration.Contracts
{
	public interface IMinorMigration
	{
		byte Number { get; }
        string Name { get; }
        string Description { get; }
        DateTime DateOfCreation { get; }
        string FullNumber { get; }
        Version Version { get; }
        void Run( string storageName,  string userName, string password);
    }
}
