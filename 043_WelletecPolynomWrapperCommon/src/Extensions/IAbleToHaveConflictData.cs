using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions
{
    /// <summary>
    /// Stored data of an object whose changes can conflict with another user's changes.
    /// </summary>
    public interface IAbleToHaveConflictData : ICoreObject
    {
    }
}
