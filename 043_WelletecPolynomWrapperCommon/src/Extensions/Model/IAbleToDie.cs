/*
 * Contract, inherited by IModelObject, that exposes only a read-only IsAlive flag.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public interface IAbleToDie
    {
        bool IsAlive { get; }
    }
}
