/*
 * Group in the classification tree that links to its parent catalog and parent group, reports
 * whether it holds objects and how many, and says whether create and delete are allowed.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(ClassifiableGroup))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IClassifiableGroup : IClassifiableObject, IHaveDescription, IStructureItem
    {
        IIdentifiableObject ParentCatalog { get; set; }
        
        IIdentifiableObject ParentGroup { get; set; }

        bool HasObjects { get; set; }

        int Count { get; set; }

        bool CreateDeleteAccess { get; set; }
    }
}
