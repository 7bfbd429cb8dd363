/*
 * Holds two optional restricted list flags and a sequence of per-list edits that starts empty
 * rather than null. It derives from no base class.
 */
namespace Welletec.Polynom.Web.Api.Models.UserOptions
{
    public class AdditionalUserOptionsEditRequest
    {
        public bool? IsSuitableForAllRestrictedLists { get; set; }

        public bool? IsWithoutAllRestrictedLists { get; set; }

        public IEnumerable<UserOptionsForRestrictedListEditRequest> UserOptionsForRestrictedLists { get; set; } = Enumerable.Empty<UserOptionsForRestrictedListEditRequest>();
    }
}
