using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Sequences.Interfaces
{
    /// <summary>
    /// The sequences part of an object space transaction: sequence values changed in it are
    /// committed or rolled back with it.
    /// </summary>
    public interface ISequenceTransaction : IRepositoryTransaction
    {
    }
}
