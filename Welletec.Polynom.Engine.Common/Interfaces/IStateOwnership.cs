namespace Welletec.Polynom.Engine.Common.Interfaces
{
    /// <summary>
    /// An object with a life-cycle state.
    /// </summary>
    public interface IStateOwnership
    {
        ObjectState State { get; }

        bool IsCreating { get; }

        bool IsCreated { get; }

        bool IsDeleted { get; }

        bool IsDisconnected { get; }

        /// <summary>
        /// Deleted, or on the way out (deleting, disconnecting, disconnected).
        /// </summary>
        bool InDeletedState { get; }

        /// <summary>
        /// True when a read of a member not yet loaded may go to storage.
        /// </summary>
        bool CanFetch();
    }
}
