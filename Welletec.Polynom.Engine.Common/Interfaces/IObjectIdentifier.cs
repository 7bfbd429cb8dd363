using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Common.Interfaces
{
    /// <summary>
    /// An object that carries its identifier.
    /// </summary>
    public interface IObjectIdentifier
    {
        CoreObjectIdentifier Identifier { get; }
    }
}
