/*
 * Contract for one runnable migration: identifying metadata plus Run, which takes the storage name
 * and credentials directly.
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

        void Run(string storageName, string userName, string password);
    }
}
