/*
 * A member meta fixed to MemberTypes.Operation that also carries the OperationOptions given at
 * registration. Its ToString prints the owner type and name and copes with a null Classifier.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public class OperationMeta : MemberMeta
    {
        public OperationMeta(ClassifierMeta classifier, int index, string name, OperationOptions options) : base(classifier, index, name, MemberTypes.Operation)
        {
            Options = options;
        }

        public OperationOptions Options { get; }

        public override string ToString()
        {
            return "Operation: " + Classifier?.GetType().Name + "." + Name;
        }
    }
}
