/*
 * Wraps a start event definition for the API layer, adding no members of its own beyond the typed
 * StartEventDefinition reference; reads, writes and operations are decided by
 * BusinessProcessItemDefinitionImpl.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class StartEventDefinitionImpl : BusinessProcessItemDefinitionImpl, IStartEventDefinitionImpl
    {
        // Создание экземпляра класса и инициализация оболочки полномодельного объекта
        internal StartEventDefinitionImpl(ObjectManager objectManager, IStartEventDefinition fullMdmStartEventDefinition)
            : base(objectManager, Meta.StartEventDefinition, fullMdmStartEventDefinition)
        {
            StartEventDefinition = fullMdmStartEventDefinition;
        }

        /// <summary>
        /// Оболочка полномодельного объекта
        /// </summary>
        public IStartEventDefinition StartEventDefinition { get; }

        #region Implementation Objects

        protected override bool SetValue(byte index, object value)
        {
            // The override only forwards to the base, so a write succeeds only for indexes the
            // base class recognises.
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        #endregion
    }
}
