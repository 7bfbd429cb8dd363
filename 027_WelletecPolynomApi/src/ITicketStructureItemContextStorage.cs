namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Storage for ticket structure item context
    /// </summary>
    public interface ITicketStructureItemContextStorage : IAccountableSecurityElementsContainerOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IAccountableSecurityElementsContainer Container { get => throw new NotSupportedException(); }
        global::System.Guid Id { get => throw new NotSupportedException(); }
        bool IsReverseOrder { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IConceptAppointer SuperAppointer { get => throw new NotSupportedException(); }
        /// <summary>
        /// Creates approvement stage
        /// </summary>
        /// <param name="name">The name for new approvement stage</param>
        /// <returns></returns>
        IApprovementStage CreateApprovementStage(string name);
        /// <summary>
        /// Returns structure item
        /// </summary>
        IStructureItem StructureItem { get; }
        /// <summary>
        /// Contains approving stages
        /// </summary>
        IApiReadOnlyCollection<IApprovementStage> ApprovementStages { get; }
        /// <summary>
        /// Returns true if context can edit ticket business process
        /// </summary>
        bool CanEditBusinessProcess { get; set; }
        /// <summary>
        /// Returns the structure item from which this context was inherited
        /// </summary>
        IStructureItem InheritedFrom { get; }
        /// <summary>
        /// Returns is context root
        /// </summary>
        bool IsRoot { get; }
        /// <summary>
        /// Returns is context overriden
        /// </summary>
        bool IsOverriden { get; set; }
    }
}
