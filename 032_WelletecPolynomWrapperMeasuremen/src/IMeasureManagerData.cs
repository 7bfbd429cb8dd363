using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Measurements
{
    /// <summary>Stored data of the measurements manager.</summary>
    public interface IMeasureManagerData : ICoreObject
    {
    }
}
