/*
 * Client-side view of a ticket business process built for a structure item. It extends the general
 * business process context with two read-only links and one command. Each getter passes its
 * backing field by reference to RequestData along with a metadata descriptor. SetValue stores
 * values arriving by index into those same fields. SetStructureItem keeps no local state and
 * forwards its arguments through ProxyClient.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Контекст бизнес-процесса заявки, построенного для структурного элемента
    /// </summary>
    internal class TicketStructureItemContext : BusinessProcessContext, ITicketStructureItemContext
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public TicketStructureItemContext(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #region Реализация ITicketStructureItemContext

        /// <summary>
        /// Структурный элемент
        /// </summary>
        public IStructureItem StructureItem => RequestData(Meta.TicketStructureItemContext.StructureItem, ref _structureItem);

        /// <summary>
        /// Бизнес-процесс заявки, построенный для структурного элемента
        /// </summary>
        public IBusinessProcess BusinessProcess => RequestData(Meta.TicketStructureItemContext.BusinessProcess, ref _businessProcess);

        /// <summary>
        /// Задает структурный элемент
        /// </summary>
        public void SetStructureItem(IStructureItem value, Boolean rebuildExecution, Boolean rebuildApproving)
        {
            // The item and both flags are passed in the order the descriptor name lists them.
            // _structureItem is not updated here; it changes only when SetValue receives that
            // index.
            ProxyClient.Execute(this, Meta.TicketStructureItemContext.SetStructureItemByValueAndRebuildExecutionAndRebuildApproving, value, rebuildExecution, rebuildApproving);
        }

        #endregion

        #region Свойства и методы  

        /// <summary>
        /// Установить
        /// </summary>
        protected override bool SetValue(Byte index, object value)
        {
            // The base class sees every index first; when it claims one, the branches below are
            // skipped.
            if (base.SetValue(index, value))
            {
                // вызываем метод базового класса
                return true;
            }

            if (Meta.TicketStructureItemContext.StructureItem.Match(index))
            {
                // A null value stores null; an object of another type throws InvalidCastException.
                _structureItem = (IStructureItem)value;
                return true;
            }
            if (Meta.TicketStructureItemContext.BusinessProcess.Match(index))
            {
                _businessProcess = (IBusinessProcess)value;
                return true;
            }
            // False tells the caller that no field of this class took the index.
            return false;
        }

        #endregion
        #region Поля
        
        private IStructureItem _structureItem;
        private IBusinessProcess _businessProcess;
        
        #endregion
    }
}
