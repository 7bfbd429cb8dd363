using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;


namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    /// <summary>
    /// Ticket context tied to a structure item and the business process it uses.
    /// </summary>
    public interface ITicketStructureItemContext: IBusinessProcessContext
    {
        /// <summary>
        /// Hides the base Data with the structure-item-specific type.
        /// </summary>
        new ITicketStructureItemContextData Data { get; }
        /// <summary>
        /// текущий элемент структуры
        /// </summary>
        IStructureItem StructureItem { get; }

        /// <summary>
        /// бизнес-процесс, используемый в этом контексте
        /// </summary>
        IBusinessProcess BusinessProcess { get; }

        /// <summary>
        /// Меняет элемент структуры, задающий контекст
        /// </summary>
        /// <param name="value">новый элемент структуры</param>
        /// <param name="rebuildExecution">Выполнить перестроение plan execution для замещенной структуры</param>
        /// <param name="rebuildApproving">Выполнить перестроение plan approving для замещенной структуры</param>
        void SetStructureItem(IStructureItem value, bool rebuildExecution, bool rebuildApproving);
    }
}
