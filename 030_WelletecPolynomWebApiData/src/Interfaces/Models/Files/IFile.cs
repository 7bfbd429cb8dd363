/*
 * Contract for a stored file that owns property values and records its timestamps, size, extension
 * and owning object.
 */
using System;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Files;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(File))]
public interface IFile : IPropertyValueOwner
{
    DateTime CreationDate { get; set; }
    DateTime ModificationDate { get; set; }
    /// <summary>
    /// Declared as int, so the largest size it can hold is int.MaxValue.
    /// </summary>
    int Size { get; set; }
    /// <summary>
    /// Holds only an identifiable reference to the owner.
    /// </summary>
    IIdentifiableObject FilesOwner { get; set; }
    string Extension { get; set; }
}
