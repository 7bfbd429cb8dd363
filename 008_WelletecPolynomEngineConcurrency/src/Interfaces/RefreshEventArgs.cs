/*
 * Holds a refresh event kind and the update package it carries, both set once in the constructor
 * and read-only afterwards.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Concurrency.Interfaces
{
    public class RefreshEventArgs
    {
        public RefreshEventArgs(RefreshEventType type, UpdatePackage updatePackage)
        {
            Type = type;
            UpdatePackage = updatePackage;
        }

        public RefreshEventType Type { get; }
        public UpdatePackage UpdatePackage { get; }

    }
}
