using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    /// <summary>
    /// Context settings per structure item, possibly inherited from an ancestor, owning approval
    /// stages and concept appointments.
    /// </summary>
    public interface ITicketStructureItemContextStorage: IAccountableSecurityElementsContainerOwner, IConceptAppointer, 
        IAbleToHaveId
    {
        /// <summary>
        /// Элемент структуры, на основе которого происходит создание контекста
        /// </summary>
        IStructureItem StructureItem { get; }

        /// <summary>
        /// Элемент структуры, через который наследуются услуги создания контекста
        /// </summary>
        IStructureItem InheritedFrom { get; }

        /// <summary>
        /// Marks whether this item overrides settings that InheritedFrom would otherwise supply.
        /// </summary>
        bool IsOverriden { get; set; }

        ITicketStructureItemContextStorageStored StoredStorage { get; }

        /// <summary>
        /// Этапы согласования
        /// </summary>
        IModelCollection<IApprovementStage> ApprovementStages { get; }

        /// <summary>
        /// Контекст родительского элемента структуры
        /// </summary>
        ITicketStructureItemContextStorage ParentTicketStructureItemContextStorage { get; } 
        
        /// <summary>
        /// Settable here and also on the stored form; both carry the same flag name.
        /// </summary>
        bool CanEditBusinessProcess { get; set; }

        /// <summary>
        /// Root items have no parent context to inherit from.
        /// </summary>
        bool IsRoot { get; }

        void SignAllDerived();

        /// <summary>
        /// Creates and returns a new stage with the given name.
        /// </summary>
        IApprovementStage CreateApprovementStage(string name);

        /// <summary>
        /// The stored context actually in effect, which need not be StoredStorage when settings are
        /// inherited.
        /// </summary>
        ITicketStructureItemContextStorageStored RealContext { get; }
    }
}
