/*
 * Adds the formula tree's Options property on top of the generic tree handling in TreeImpl. Every
 * other index, write and change notification is left to the base.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Формульное древо.
    /// </summary>
    internal class FormulaTreeImpl : TreeImpl, IFormulaTreeImpl
    {
        internal FormulaTreeImpl(ObjectManager objectManager, IFormulaTree fullMdmFormulaTree)
            : base(objectManager, Meta.FormulaTree, fullMdmFormulaTree)
        {
            // The wrapped tree is kept in a typed property so Options can be read without a cast.
            this.FormulaTree = fullMdmFormulaTree;
        }

        /// <summary>
        /// Формульное древо подсистемы FullMdm
        /// </summary>
        public IFormulaTree FormulaTree { get; }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // FormulaTree
            else if (Meta.FormulaTree.Options.Match(index))
            {
                // Options is converted to int before being returned.
                value = (int)this.FormulaTree.Options;
                return true;
            }

            return false;
        }

        /// <summary>
        /// No branch exists at this level, so Options cannot be written here and only the base can
        /// accept a write.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only an Options notification is added to the events the base enqueues.
            if (propertyName == "Options") this.EnqueuePropertyEvent(Meta.FormulaTree.Options);
        }
    }
}
