/*
 * Table of an element factory: identifiable, named and coded, with its rows and the core contract
 * property sources it uses.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes
{
    [JsonDerivedType(typeof(ElementFactoryTable))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IElementFactoryTable : IIdentifiableObject, IHaveName, IHaveAbsoluteCode, IHaveId
    {
        /// <summary>
        /// Getter only: callers fill the existing list instead of replacing it.
        /// </summary>
        List<IElementFactoryTableRow> Rows { get; }
        
        List<ICoreProperty> CoreContractPropertySources { get; }
    }
}
