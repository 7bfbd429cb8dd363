/*
 * Request data for updating a restricted list's name, description, code and mandatory flag, built
 * on UpdateRequest.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists
{
    public class UpdateRestrictedListRequest : UpdateRequest, IUpdateRestrictedListRequest
    {
        /// <summary>
        /// Each editable field is held in an Optional wrapper rather than as a bare value.
        /// </summary>
        public Optional<string> Name { get; set; }
        public Optional<string> Description { get; set; }
        public Optional<string> Code { get; set; }
        public Optional<bool> IsMandatory { get; set; }
    }
}
