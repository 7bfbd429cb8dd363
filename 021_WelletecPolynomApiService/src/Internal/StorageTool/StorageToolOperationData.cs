/*
 * Base for a storage-tool check operation. It keeps a fixed id given at creation; subclasses
 * supply the run step, info text, completion flag and percent, and Dispose does nothing unless
 * overridden.
 */
using System;

namespace Welletec.Polynom.Api.Service.Internal.StorageTool;

abstract class StorageToolOperationData : IDisposable
{
    public int Id { get; }
    public abstract int Percent { get; }

    protected StorageToolOperationData(int id)
    {
        Id = id;
    }

    public abstract void Run(string parameter);
    public abstract string GetInfo();
    public abstract bool IsDone();
    public virtual void Dispose()
    {
    }
}
