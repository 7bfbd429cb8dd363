using Welletec.Polynom.Engine.Common.Interfaces;

// Every caller reads this interface from Welletec.Polynom.Engine.Core.Interfaces, so it carries
// that namespace; it lives here because the engine core and the wrappers both need it.
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// A subject (user, role, group) rights are granted to; rights are keyed by its identifier.
    /// </summary>
    public interface IAccessControlSubject : IIdentificable
    {
    }
}
