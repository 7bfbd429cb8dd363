/*
 * Pairs a core object, or only its identifier, into a value whose equality and hash code rest
 * solely on the identifier, so a wrapper holding the object and one holding just its identifier
 * compare equal.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Identifier
{
    public readonly struct IdentificableObject : IEquatable<IdentificableObject>
    {
        public CoreObjectIdentifier Identifier { get; }

        public ICoreObject CoreObject { get; }

        public IdentificableObject(ICoreObject coreObject)
        {
            CoreObject = coreObject;
            Identifier = CoreObjectIdentifier.Create(coreObject);
        }

        /// <summary>
        /// Used when only the identifier is known; the object stays null.
        /// </summary>
        public IdentificableObject(CoreObjectIdentifier identifier)
        {
            CoreObject = null;
            Identifier = identifier;
        }

        public bool IsEmpty => Identifier.IsEmpty;

        public bool Equals(IdentificableObject other)
        {
            return Identifier.Equals(other.Identifier);
        }

        public override int GetHashCode()
        {
            return Identifier.GetHashCode();
        }

        public override string ToString()
        {
            // Prints the object when one is present, otherwise the identifier.
            return CoreObject?.ToString() ?? Identifier.ToString();
        }
    }

    public static class  IdentificableObjectExtensions
    {
        public static IdentificableObject ToIdentificableObject(this ICoreObject identificable)
        {
            return new IdentificableObject(identificable);
        }
    }
}
