/*
 * Contract for disposable objects that report and announce their disposal.
 */
using System;

namespace Welletec
{
    public interface IDisposableInstance : IDisposable
    {
        event EventHandler Disposed;
        bool IsDisposed { get; }
    }
}
