/*
 * Runs after a model object is created, outside its data constructor. For a created reference it
 * makes sure an accountable users storage exists and marks that storage as overridden.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

    /// <summary>
    /// Действия, выполняемые вне конструктора данных.
    /// </summary>
    public class TicketsExternalAfterCreationInitializer : IExternalAfterCreationInitializer
    {
        #region Fields.

        private readonly ITicketsModelRegistry _registry;
        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketsExternalAfterCreationInitializer"/> class.
        /// </summary>
        /// <param name="registry">registry</param>
        public TicketsExternalAfterCreationInitializer(ITicketsModelRegistry registry)
        {
            _registry = registry;
        }
        #endregion

        #region Methods.

        /// <inheritdoc/>
        public void Initialize(IModelObject createdModelObject)
        {
            // Objects that are not IReference are left untouched.
            if (createdModelObject is IReference reference)
            {
                var tickets = _registry.EnsureTicketAccountableUsersInfoStorage(reference);
                // The flag is set each time, whether the storage was just made or already existed.
                tickets.IsOverriden = true;
            }
        }
        #endregion
    }
}
