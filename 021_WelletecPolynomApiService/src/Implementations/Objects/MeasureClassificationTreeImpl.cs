/*
 * Wraps a measure classification tree behind TreeImpl, keeping a typed reference to it. The
 * property hooks are left entirely to the base class.
 */
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class MeasureClassificationTreeImpl : TreeImpl,
        IMeasureClassificationTreeImpl
    {


        #region Конструктор

        /// <summary>
        /// Unlike the other wrappers shown, the base constructor here gets no boolean flag. It
        /// receives only the manager, the MeasureClassificationTree descriptor and the wrapped
        /// tree.
        /// </summary>
        internal MeasureClassificationTreeImpl(ObjectManager objectManager,
             IMeasureClassificationTree fullMdmMeasureClassificationTree)
            : base(objectManager, Meta.MeasureClassificationTree, fullMdmMeasureClassificationTree) 
        {
            MeasureClassificationTree = fullMdmMeasureClassificationTree;
        }

        #endregion


        #region Реализация IMeasureClassificationTreeImpl

        /// <summary>
        /// Gives access to the wrapped tree under its specific interface. It is assigned once in
        /// the constructor.
        /// </summary>
        public IMeasureClassificationTree MeasureClassificationTree { get; }
        #endregion

        #region Переопределения

        /// <summary>
        /// No index of its own is handled. The result is exactly the base result, so any index the
        /// base rejects returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }
        #endregion

    }
}
