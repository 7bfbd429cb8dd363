/*
 * Reports a conflict as soon as any given core object reports one, and false for an empty
 * collection; it names no class ids as able to conflict.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Internal;

class StandardConflictsChecker : IConflictsChecker
{
    public IEnumerable<int> AbleToHaveConflictClassIds => Enumerable.Empty<int>();

    public bool Check(IReadOnlyCollection<ICoreObject> objects)
    {
        foreach (var obj in objects)
        {
            if (obj.IsThereConflict())
                return true;
        }
        return false;
    }
}
