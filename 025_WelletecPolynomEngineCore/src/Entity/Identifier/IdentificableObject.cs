using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Identifier;

/// <summary>
/// Универсальная ссылка на идентифицируемый объект, может ссылаться как на тран, так и на персист.
/// </summary>
public readonly struct IdentificableObject : IEquatable<IdentificableObject>
{
	/// <summary>
	/// Создает экземпляр структуры <see cref="IdentificableObject"/> по объекту.
	/// </summary>
	/// <param name="coreObject">ядерный объект.</param>
	public IdentificableObject(ICoreObject coreObject)
	{
		// The identifier is taken from the object once, at construction, and is not refreshed if
		// the object changes later.
		CoreObject = coreObject;
		Identifier = CoreObjectIdentifier.Create(coreObject);
	}

	/// <summary>
	/// Создает экземпляр структуры <see cref="IdentificableObject"/> по идентификатору.
	/// </summary>
	/// <param name="identifier">идентификатор.</param>
	public IdentificableObject(CoreObjectIdentifier identifier)
	{
		// With no object, ToString falls back to the identifier.
		CoreObject = null;
		Identifier = identifier;
	}

	/// <summary>
	/// Идентификатор объекта.
	/// </summary>
	public CoreObjectIdentifier Identifier { get; }

	/// <summary>
	/// Объект ядра.
	/// </summary>
	public ICoreObject? CoreObject { get; }

	/// <summary>
	/// Признак пустой.
	/// </summary>
	public bool IsEmpty => Identifier.IsEmpty;

	/// <inheritdoc />
	public bool Equals(IdentificableObject other)
	{
		// Equality uses only the identifier, so a reference built from an object equals one built
		// from the same identifier alone.
		return Identifier.Equals(other.Identifier);
	}

	/// <inheritdoc />
	public override int GetHashCode()
	{
		// Hashes by identifier to stay consistent with Equals.
		return Identifier.GetHashCode();
	}

	/// <inheritdoc />
	public override string ToString()
	{
		return CoreObject?.ToString() ?? Identifier.ToString();
	}
}
