/*
 * Adds to IdentifiableObjectRequest a list of integer table column definition ids, null until
 * assigned.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Table
{
    public class TableColumnDefinitionsOrderRequest: IdentifiableObjectRequest
    {
        public List<int> TableColumnDefinitionsIdentifiers { get; set; }
    }
}
