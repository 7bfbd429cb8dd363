using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    /// <summary>
    /// Представление хранимого элемента дисплея бизнес-процесса.
    /// </summary>
    public class BusinessProcessDisplayItemStored : ModelObject, IBusinessProcessDisplayItemStored
    {
        private ITicketsModelRegistry _registry;

        public BusinessProcessDisplayItemStored(IBusinessProcessDisplayItemData data, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }
        /// <summary>
        /// Представление данных хранимого элемента дисплея бизнес-процесса.
        /// </summary>
        public new IBusinessProcessDisplayItemData Data => (IBusinessProcessDisplayItemData) base.Data;

        /// <summary>
        /// Возвращает дату выполнения задания.
        /// </summary>
        public DateTime DateOfCompletion => Data.DateOfCompletion;

        /// <summary>
        /// Возвращает задание с одним пользователем.
        /// </summary>
        public IUserTask UserTask => _registry.TicketsModelFactory.CreateUserTask(Data.UserTask);

    }
}
