/*
 * Document in the classification: owns property values, belongs to an owner group given as a named
 * object, and lists its files.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(Document))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IDocument : IClassifiableObject, IPropertyValueOwner
    {
        INamedObject OwnerGroup { get; set; }
        
        List<IFile> Files { get; set; }

        /// <summary>
        /// Hides the base Path with an identical type, so one public property in an implementation
        /// serves both.
        /// </summary>
        new List<INamedObject> Path { get; set; }
    }
}
