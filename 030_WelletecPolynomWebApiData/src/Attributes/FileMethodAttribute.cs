/*
 * Abstract base for the file attributes on methods: each subclass fixes a method kind and a
 * transfer direction in its constructor, and code that reads a method's attributes gets both back
 * from MethodType and IoType.
 */
using System;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Types;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;

/// <summary>
/// AllowMultiple lets one method carry several of these attributes, for example both download
/// kinds.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public abstract class FileMethodAttribute : Attribute
{
    public FileMethodAttribute(FileMethodTypes methodType, FileMethodIOTypes ioType)
    {
        MethodType = methodType;
        IoType = ioType;
    }
    /// <summary>
    /// Тип метода (Blob/BlobWithEvents).
    /// </summary>
    public FileMethodTypes MethodType { get; set; }

    /// <summary>
    /// Тип метода (Upload/Download).
    /// </summary>
    public FileMethodIOTypes IoType { get; set; }

}
