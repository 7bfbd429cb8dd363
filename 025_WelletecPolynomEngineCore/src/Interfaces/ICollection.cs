/*
 * Core collection contract exposing RawCount and InnerClear; distinct from
 * System.Collections.ICollection.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    public interface ICollection
    {
        int RawCount { get; }
        void InnerClear();
    }
}
