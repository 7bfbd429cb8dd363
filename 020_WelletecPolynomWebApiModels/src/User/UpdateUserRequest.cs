/*
 * Carries an object identifier and the user's name parts, contact fields and additional info as
 * strings, plus an optional administrator flag.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.User
{
    public class UpdateUserRequest : WebApiRequest
    {
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        public string FirstName { get; set; }

        public string Patronymic { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Im { get; set; }

        public string Phone { get; set; }

        public string AdditionalInfo { get; set; }

        public string Web { get; set; }

        /// <summary>
        /// Nullable, so the request can leave the flag unset instead of sending false. The string
        /// fields above have no initializers and start as null.
        /// </summary>
        public bool? IsAdministrator { get; set; }
    }
}
