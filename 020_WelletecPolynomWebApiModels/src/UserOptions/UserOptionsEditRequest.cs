/*
 * Carries optional view and auto-save flags and an optional nested block of additional user
 * options, all of them nullable.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.UserOptions
{
    public class UserOptionsEditRequest : WebApiRequest
    {
        public bool? ViewApplicableOnly { get; set; }

        public bool? ObjectAutoSave { get; set; }

        public AdditionalUserOptionsEditRequest? AdditionalUserOptions { get; set; }
    }
}
