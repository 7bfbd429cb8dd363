/*
 * Binds a wrapped scope classification tree to the API layer on top of the classification-tree
 * base and keeps its own typed reference to it. Reads and change events are left entirely to the
 * base.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ScopeClassificationTreeImpl : ClassificationTreeImpl, IScopeClassificationTreeImpl
    {
        internal ScopeClassificationTreeImpl(ObjectManager objectManager, IScopeClassificationTree fullMdmScopeClassificationTree) : base(objectManager, Meta.ScopeClassificationTree, fullMdmScopeClassificationTree)
        {
            ScopeClassificationTree = fullMdmScopeClassificationTree;
        }
        public IScopeClassificationTree ScopeClassificationTree { get; }
        /// <summary>
        /// This class has no writable property of its own, so any index the base does not handle
        /// reports false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            return false;
        }
    }
}
