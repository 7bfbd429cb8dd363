/*
 * Exposes a wrapped scope tree to the API layer above the tree base. Reads try the base first,
 * then the LinkDefinitionEnd, Options and Kind properties. A change notification naming one of
 * those three becomes a queued event for the matching meta member. No property of this class is
 * writable.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ScopeTreeImpl : TreeImpl, IScopeTreeImpl
    {
        internal ScopeTreeImpl(ObjectManager objectManager, IScopeTree fullMdmScopeTree) : base(objectManager, Meta.ScopeTree, fullMdmScopeTree)
        {
            ScopeTree = fullMdmScopeTree;
        }
        public IScopeTree ScopeTree { get; }
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            // The link definition end is an object reference, so it is returned as API object data
            // produced by the object manager rather than as the wrapper itself.
            if (Meta.ScopeTree.LinkDefinitionEnd.Match(index))
            {
                value = ObjectManager.GetApiObjectData(ScopeTree.LinkDefinitionEnd);
                return true;
            }
            if (Meta.ScopeTree.Options.Match(index))
            {
                // Options and Kind are enums returned as their integer values. An index matching
                // none of the three yields false, so the caller sees it as unhandled.
                value = (int)ScopeTree.Options;
                return true;
            }
            if (Meta.ScopeTree.Kind.Match(index))
            {
                value = (int)ScopeTree.Kind;
                return true;
            }
            return false;
        }
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // Base notifications are processed first. The else-if chain stops at the first match,
            // since a name equals at most one of the three properties.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            if (propertyName == nameof(IScopeTree.LinkDefinitionEnd))
            {
                EnqueuePropertyEvent(Meta.ScopeTree.LinkDefinitionEnd);
            }
            else if (propertyName == nameof(IScopeTree.Options))
            {
                EnqueuePropertyEvent(Meta.ScopeTree.Options);
            }
            else if (propertyName == nameof(IScopeTree.Kind))
            {
                EnqueuePropertyEvent(Meta.ScopeTree.Kind);
            }
        }
    }
}
