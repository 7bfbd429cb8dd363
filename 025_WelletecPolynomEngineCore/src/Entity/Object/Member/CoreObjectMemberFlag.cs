namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    /// <summary>
    /// Хранилище состояний свойств.
    /// </summary>
    internal struct CoreObjectMemberFlag
    {
        private CoreObjectMemberFlags _flags;
        public CoreObjectMemberFlag(CoreObjectMemberFlags flags)
        {
            _flags = flags;
        }

        /// <summary>
        /// True only when every bit in flags is set.
        /// </summary>
        private bool Has(CoreObjectMemberFlags flags)
        {
            return (_flags & flags) == flags;
        }

        private void Set(CoreObjectMemberFlags flags)
        {
            _flags |= flags;
        }

        private void Reset(CoreObjectMemberFlags flags)
        {
            // Member flags are handled as a byte, so only eight flag bits are kept.
            _flags = (CoreObjectMemberFlags)(((byte)_flags) & ~((byte)flags));
        }

        /// <summary>
        /// Устанавливает нахождение в состоянии, при котором события не вызываются.
        /// </summary>
        public bool CancelNotifications { get => Has(CoreObjectMemberFlags.CancelNotificationsFlag); set { if (value) Set(CoreObjectMemberFlags.CancelNotificationsFlag); else Reset(CoreObjectMemberFlags.CancelNotificationsFlag); } }

        /// <summary>
        /// Устанавливает необходимость загрузки свойства.
        /// </summary>
        public bool NeedFetch { get => Has(CoreObjectMemberFlags.NeedFetchFlag); set { if (value) Set(CoreObjectMemberFlags.NeedFetchFlag); else Reset(CoreObjectMemberFlags.NeedFetchFlag); } }

        /// <summary>
        /// Возвращает или устанавливает признак, что права доступа свойства вычислены.
        /// </summary>
        public bool CalculateRight { get => Has(CoreObjectMemberFlags.CalculateRightFlag); set { if (value) Set(CoreObjectMemberFlags.CalculateRightFlag); else Reset(CoreObjectMemberFlags.CalculateRightFlag); } }

        /// <summary>
        /// Устанавливает состояние свойства, как модифицированное.
        /// </summary>
        public bool Modified { get => Has(CoreObjectMemberFlags.Modified); set { if (value) Set(CoreObjectMemberFlags.Modified); else Reset(CoreObjectMemberFlags.Modified); } }
    }
}
