using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>
    /// Stored data of an object that has a location in the trees.
    /// </summary>
    public interface ILocationableObjectData : ICoreObject
    {
    }
}
