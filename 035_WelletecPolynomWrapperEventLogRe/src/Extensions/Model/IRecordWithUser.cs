/*
 * Declares a model object tied to a user, exposing two integer ids, UserId and FastUserId, and the
 * user object.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IRecordWithUser : IModelObject
    {
        int FastUserId { get; }
        int UserId { get; }
        IUser User { get; }
    }
}
