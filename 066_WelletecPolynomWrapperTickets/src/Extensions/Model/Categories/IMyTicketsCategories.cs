namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories
{
    /// <summary>All tickets the current user may see.</summary>
    public interface IAllTicketsCategory : ITicketsCategory
    {
    }

    /// <summary>Tickets waiting for the current user (lanes the user owns or may take).</summary>
    public interface IMyIncomingTicketsCategory : ITicketsCategory
    {
    }

    /// <summary>Tickets the current user has processed.</summary>
    public interface IMyProcessedTicketsCategory : ITicketsCategory
    {
    }

    /// <summary>Tickets the current user has started.</summary>
    public interface IMyOutgoingTicketsCategory : ITicketsCategory
    {
    }

    /// <summary>Finished tickets of the current user.</summary>
    public interface IMyFinishedTicketsCategory : ITicketsCategory
    {
    }

    /// <summary>Inactive tickets of the current user.</summary>
    public interface IMyInactiveTicketsCategory : ITicketsCategory
    {
    }

    /// <summary>Tickets the current user takes part in.</summary>
    public interface IMyRelatedTicketsCategory : ITicketsCategory
    {
    }
}
