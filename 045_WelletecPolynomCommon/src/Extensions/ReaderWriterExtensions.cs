/*
 * Wraps ReaderWriterLockSlim entry in disposable structs, so a using block releases whichever lock
 * it took. EnterRead and EnterWrite take the lock at once inside a LockReleaser, which remembers
 * the mode for release. EnterUpgradeableRead returns an UpgradeableLockReleaser, whose Upgrade may
 * add the write lock; its Dispose releases the write lock first, then the upgradeable lock.
 */
using System;
using System.Threading;

namespace Welletec.Polynom.Common.Extensions;

public static class ReaderWriterExtensions
{
    public static LockReleaser EnterRead(this ReaderWriterLockSlim slim)
    {
        return new LockReleaser(slim, LockReleaseMode.Read);
    }

    public static LockReleaser EnterWrite(this ReaderWriterLockSlim slim)
    {
        return new LockReleaser(slim, LockReleaseMode.Write);
    }

    public static UpgradeableLockReleaser EnterUpgradeableRead(this ReaderWriterLockSlim slim)
    {
        return new UpgradeableLockReleaser(slim);
    }
}

public struct LockReleaser : IDisposable
{
    private readonly LockReleaseMode _mode;
    private ReaderWriterLockSlim _owner;

    internal LockReleaser(ReaderWriterLockSlim owner, LockReleaseMode mode)
    {
        _owner = owner;
        _mode = mode;

        switch (mode)
        {
            case LockReleaseMode.Read:
                _owner.EnterReadLock();
                break;
            case LockReleaseMode.Write:
                _owner.EnterWriteLock();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
        }
    }

    public void Dispose()
    {
        // Clearing _owner after release makes a second Dispose on the same copy do nothing, and a
        // default struct does nothing either.
        if (_owner == null)
            return;

        switch (_mode)
        {
            case LockReleaseMode.Read:
                _owner.ExitReadLock();
                break;
            case LockReleaseMode.Write:
                _owner.ExitWriteLock();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        _owner = null;
    }
}

public struct UpgradeableLockReleaser : IDisposable
{
    private bool _upgraded;
    private ReaderWriterLockSlim _owner;

    internal UpgradeableLockReleaser(ReaderWriterLockSlim owner)
    {
        _owner = owner;

        _owner.EnterUpgradeableReadLock();
        _upgraded = false;
    }

    public void Dispose()
    {
        if (_owner == null)
            return;

        // The write lock was entered while the upgradeable lock was held, so it has to be exited
        // first.
        if (_upgraded)
            _owner.ExitWriteLock();
        _owner.ExitUpgradeableReadLock();

        _owner = null;
    }

    public void Upgrade()
    {
        // Repeated calls take the write lock only once, which matches the single ExitWriteLock in
        // Dispose.
        if (_upgraded)
            return;

        _owner.EnterWriteLock();
        _upgraded = true;
    }
}
