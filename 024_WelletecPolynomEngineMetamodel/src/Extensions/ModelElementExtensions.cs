using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Extensions;

/// <summary>
/// A stereotype instance looked up by its .NET type, as the runtime model asks for it.
/// </summary>
public static class ModelElementExtensions
{
    public static IInstanceSpecification? GetStereoTypeInstance<T>(this IModelElement modelElement)
    {
        return modelElement.GetStereoTypeInstance(typeof(T));
    }
}
