namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Storage for ticket approving stages
    /// </summary>
    public interface ITicketStructureItemContext : IBusinessProcessContext
    {
        /// <summary>
        /// Returns structure item
        /// </summary>
        IStructureItem StructureItem { get; }
        /// <summary>
        /// Returns business process
        /// </summary>
        IBusinessProcess BusinessProcess { get; }
        /// <summary>
        /// Sets structure item
        /// </summary>
        void SetStructureItem(IStructureItem value, bool rebuildExecution, bool rebuildApproving);
    }
}
