namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The tickets manager's members the wrappers' manager does not carry: its concept appointer and
    /// the tables of its categories, made by the session (SessionObjectsSource.TicketsEventLog.cs).
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ITicketsManager apiObject)
        {
            public ITicketConceptAppointer ConceptAppointer =>
                apiObject.ToApiObject<ITicketConceptAppointer>(apiObject.GetSessionObjectsSource().TicketConceptAppointer);

            public IAsyncOperation<ITable> CreateAllTicketsTableAsync() => apiObject.AllTicketsCategory.CreateTableAsync();

            public IAsyncOperation<ITable> CreateMyRelatedTicketsTableAsync() => apiObject.MyRelatedTicketsCategory.CreateTableAsync();

            public IAsyncOperation<ITable> CreateMyInactiveTicketsTableAsync() => apiObject.MyInactiveTicketsCategory.CreateTableAsync();

            public IAsyncOperation<ITable> CreateMyOutgoingTicketsTableAsync() => apiObject.MyOutgoingTicketsCategory.CreateTableAsync();

            public IAsyncOperation<ITable> CreateMyFinishedTicketsTableAsync() => apiObject.MyFinishedTicketsCategory.CreateTableAsync();

            public IAsyncOperation<ITable> CreateMyIncomingTicketsTableAsync() => apiObject.MyIncomingTicketsCategory.CreateTableAsync();

            public IAsyncOperation<ITable> CreateMyProcessedTicketsTableAsync() => apiObject.MyProcessedTicketsCategory.CreateTableAsync();
        }

        /// <summary>The ticket's Evaluate (TicketImpl): its formulas, as PropertyOwnerImpl evaluates an owner's.</summary>
        extension(IPropertyOwner apiObject)
        {
            public void Evaluate() => Implementations.Objects.PropertyOwnerImpl.EvaluateFormulas(
                apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner>()!, apiObject.GetObjectManager());
        }

        extension(ITicketsCategory apiObject)
        {
            public IAsyncOperation<ITable> CreateTableAsync() =>
                apiObject.ToApiObject<IAsyncOperation<ITable>>(apiObject.GetSessionObjectsSource().CreateTicketsTable(
                    apiObject.GetWrapper<Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories.ITicketsCategory>()!));
        }
    }
}
