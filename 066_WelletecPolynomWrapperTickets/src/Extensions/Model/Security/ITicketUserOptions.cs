/*
 * Extends a user's additional options with ticket-specific data, held as a model object.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security
{
    public interface ITicketUserOptions : IAdditionalUserOptions, IModelObject
    {
        ITicketUserOptionsData Data { get; }
    }
}
