using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// The identifier (class id, object id) of anything identifiable.
    /// </summary>
    public static class IdentificableExtensions
    {
        public static CoreObjectIdentifier ToCoreObjectIdentifier(this IIdentificable identificable)
        {
            return CoreObjectIdentifier.Create(identificable);
        }

        public static CoreObjectIdentifier ToCoreObjectIdentifier(this IObjectIdentifier objectIdentifier)
        {
            return objectIdentifier.Identifier;
        }
    }
}
