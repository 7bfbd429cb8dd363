/*
 * Enumerator metadata derives from ApiEntityMeta rather than ApiObjectMeta, so it has Identifier
 * but no ObjectType. It registers MoveNext and Reset, both with OperationOptions.NoEvents.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DirectEnumeratorMeta : ApiEntityMeta
    {
        public DirectEnumeratorMeta()
        {
            MoveNext = RegisterOperationMeta(nameof(MoveNext), OperationOptions.NoEvents);
            Reset = RegisterOperationMeta(nameof(Reset), OperationOptions.NoEvents);
        }

        // Operations

        public OperationMeta MoveNext { get; }
        public OperationMeta Reset { get; }
    }
}
