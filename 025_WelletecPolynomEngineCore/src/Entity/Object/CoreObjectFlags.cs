/*
 * Bit flags stored in a 16-bit short describing an object's lifecycle and storage state; values
 * combine with bitwise OR. Bit 0x200 has no member, and CancelNotificationsFlag, written in
 * decimal, equals 0x4000.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Object
{
    using System;

    [Flags]
    internal enum CoreObjectFlags : short
    {
        CreatingFlag = 0x1,
        CreatedFlag = 0x2,
        LoadingFlag = 0x4,
        CurrentFlag = 0x8,
        ModifiedFlag = 0x10,
        DeletingFlag = 0x20,
        DeletedFlag = 0x40,
        DisconnectingFlag = 0x80,
        DisconnectedFlag = 0x100,
        LoadedFlag = 0x400,
        PersistentFlag = 0x800,
        TransientFlag = 0x1000,
        PermanentFlag = 0x2000,
        CancelNotificationsFlag = 16384,
    }
}
