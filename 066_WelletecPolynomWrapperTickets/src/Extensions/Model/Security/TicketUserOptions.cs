using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security
{
    /// <summary>
    /// Настройки пользоватея для бп.
    /// </summary>
    public class TicketUserOptions : ModelObject, ITicketUserOptions
    {
        /// <summary>
        /// The base class gets the security model registry, while this field keeps the tickets
        /// registry for creating user options.
        /// </summary>
        private readonly ITicketsModelRegistry _registry;

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketUserOptions"/> class.
        /// </summary>
        /// <param name="data">The userData.</param>
        /// <param name="subscriptionsManager">The subscriptions manager.</param>
        /// <param name="registry">The current model registry.</param>
        public TicketUserOptions(ITicketUserOptionsData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry.PropertiesModelRegistry.SecurityModelRegistry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Данные.
        /// </summary>
        public new ITicketUserOptionsData Data => (ITicketUserOptionsData)base.Data;

        /// <summary>
        /// Настройки пользователя.
        /// </summary>
        public IUserOptions UserOptions => _registry.PropertiesModelRegistry.SecurityModelRegistry.ModelObjectsFactory.CreateUserOptions(Data.UserOptions);
    }
}
