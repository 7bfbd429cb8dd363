/*
 * Checker that exposes the class ids able to have conflicts and checks a read-only batch of core
 * objects.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    using System.Collections.Generic;

    public interface IConflictsChecker
    {
        IEnumerable<int> AbleToHaveConflictClassIds { get; }
        bool Check(IReadOnlyCollection<ICoreObject> objects);
    }
}
