/*
 * Holds column identifiers and a group; Columns starts null, while Group starts as a new instance.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Table
{
    public class TableSettingsRequest: WebApiRequest
    {
        public List<IdentifiableObject> Columns { get; set; }
        public IdentifiableObject Group { get; set; } = new IdentifiableObject();
    }
}
