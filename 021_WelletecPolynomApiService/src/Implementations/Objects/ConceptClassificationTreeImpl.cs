/*
 * Exposes a wrapped concept classification tree through the API layer on top of TreeImpl and adds
 * one member, Options. Options can be read as an int, has no SetValue branch, and has its change
 * notifications queued as property events.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class ConceptClassificationTreeImpl : TreeImpl, IConceptClassificationTreeImpl
    {
        internal ConceptClassificationTreeImpl(ObjectManager objectManager, IConceptClassificationTree fullMdmConceptClassificationTree)
            : base(objectManager, Meta.ConceptClassificationTree, fullMdmConceptClassificationTree)
        {
            ConceptClassificationTree = fullMdmConceptClassificationTree;
        }

        public IConceptClassificationTree ConceptClassificationTree { get; }

        #region GetValue / SetValue
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.ConceptClassificationTree.Options.Match(index))
            {
                // The Options value is exposed to the API as an int.
                value = (int)ConceptClassificationTree.Options;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only base setters apply, so a write to Options falls through to false and is not handled
        /// here.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            return false;
        }


        #endregion
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // The Options event is queued after the base has processed the same notification.
            if (propertyName == nameof(ConceptClassificationTree.Options))
                EnqueuePropertyEvent(Meta.ConceptClassificationTree.Options);
        }
    }
}
