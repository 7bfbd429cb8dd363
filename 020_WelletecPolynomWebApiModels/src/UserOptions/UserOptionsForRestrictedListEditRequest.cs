/*
 * Names one restricted list object by id with an optional enabled flag;
 * AdditionalUserOptionsEditRequest holds a sequence of these.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.UserOptions
{
    public class UserOptionsForRestrictedListEditRequest : WebApiRequest
    {
        public int RestrictedListObjectId { get; set; }

        public bool? IsEnabled { get; set; }
    }
}
