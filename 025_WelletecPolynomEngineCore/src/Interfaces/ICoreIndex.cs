using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// In-memory index over member values of one classifier.
    /// </summary>
    internal interface ICoreIndex
    {
        IRunTimeIndex RunTimeIndex { get; }

        void BuildIndex();

        IEnumerable<CoreObjectIdentifier> Find(IReadOnlyList<object> values);

        void Insert(ICoreObject coreObject);

        void Remove(ICoreObject coreObject);
    }
}
