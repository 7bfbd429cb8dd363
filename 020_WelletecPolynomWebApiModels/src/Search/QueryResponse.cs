/*
 * Describes one object by Guid, name and type, plus a Path list of NamedObject entries that stays
 * null until assigned.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Models.Search
{
    public class QueryResponse : WebApiResponse
    { 

        public Guid Id { get; set; }
        public string Name { get; set; }
        public IdentifiableObjectType TypeId { get; set; }
        public List<NamedObject> Path { get; set; }
    }
}
