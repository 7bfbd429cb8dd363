using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Identifier;

/// <summary>
/// Методы расширения идентифицируемого объекта.
/// </summary>
public static class IdentificableObjectExtensions
{
	/// <summary>
	/// Преобразует объект ядра в <see cref="IdentificableObject"/> .
	/// </summary>
	/// <returns><see cref="IdentificableObject"/>.</returns>
	public static IdentificableObject ToIdentificableObject(this ICoreObject identificable)
	{
		// The identifier is computed from the object at the moment of this call.
		return new IdentificableObject(identificable);
	}
}
