/*
 * Per-member bit flags packed into one byte, with None as zero; six single-bit values occupy 0x01
 * through 0x20, leaving the top two bits free.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    using System;

    [Flags]
    internal enum CoreObjectMemberFlags : byte
    {
        None = 0x00,
        Modified = 0x01,
        /// <summary>
        /// Не отправять оповещения об изменениях
        /// </summary>
        CancelNotificationsFlag = 0x02,
        NeedFetchFlag = 0x04,
        NeedFetchToSourceFlag = 0x08,
        CalculateRightFlag = 0x10,
        SynchronizationFlag = 0x20,
    }
}
