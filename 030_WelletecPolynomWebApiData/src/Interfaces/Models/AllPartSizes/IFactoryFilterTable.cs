/*
 * Identifiable, named and coded filter table that carries only its columns, unlike the element
 * factory filter table, which also carries rows.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(FactoryFilterTable))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IFactoryFilterTable : IIdentifiableObject, IHaveName, IHaveAbsoluteCode
    {
        public List<IFactoryFilterColumn> Columns { get; set; }
    }
}
