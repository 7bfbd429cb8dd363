/*
 * Declares one row of a factory table that owns properties and links. A row can have one 2D and
 * one 3D viewpoint factory table; each is nullable and is created through its own method. The
 * CreateLinksTree default throws NotSupportedException unless an implementation overrides it.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IElementFactoryTableRow : IPropertyOwner, IDeleteableApiObject, IAbsoluteCodeableApiObject, ILinkable
{
    // Read by the application server on its in-process objects (the wrapper member of the same name).
    global::Welletec.Polynom.Api.IElementLinksTree CreateLinksTree(global::Welletec.Polynom.Api.ElementLinksTreeOptions options = (global::Welletec.Polynom.Api.ElementLinksTreeOptions)0) => throw new NotSupportedException();
    IElementFactoryTable ElementFactoryTable { get; }
    IViewpoint2dFactoryTable? Viewpoint2dFactoryTable { get; }
    IViewpoint3dFactoryTable? Viewpoint3dFactoryTable { get; }
    /// <summary>
    /// This is redeclared with new, hiding the inherited Guid member behind a read-write property.
    /// </summary>
    new Guid Guid { get; set; }
    IApiReadOnlyCollection<IProperty> CoreProperties { get; }
    IViewpoint2dFactoryTable CreateViewpoint2dFactoryTable();
    IViewpoint3dFactoryTable CreateViewpoint3dFactoryTable();
}
