/*
 * Exposes a wrapped gateway definition as an API object built on
 * BusinessProcessItemDefinitionImpl. It keeps a typed reference to the wrapped definition and adds
 * no operations or settable fields of its own. Every field write is therefore decided by the base
 * class.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Класс, описывающий реализацию GatewayDefinition    ///  /// Шлюз: шаблон
    /// </summary>
    internal class GatewayDefinitionImpl : BusinessProcessItemDefinitionImpl, IGatewayDefinitionImpl
    {
        #region constructors
        /// <summary>
        /// Конструктор
        /// </summary>   
        internal GatewayDefinitionImpl(ObjectManager objectManager, IGatewayDefinition fullMdmGatewayDefinition)
            : base(objectManager, Welletec.Polynom.Api.Metadata.Meta.Meta.GatewayDefinition, fullMdmGatewayDefinition)
        {
            // Holds the same wrapped object passed to the base constructor, typed as
            // IGatewayDefinition for direct access.
            GatewayDefinition = fullMdmGatewayDefinition;
        }
        #endregion constructors

        /// <summary>
        /// Шлюз: шаблон
        /// </summary>
        public IGatewayDefinition GatewayDefinition { get; }

        #region methods
        #region SetValue
        /// <summary>
        /// Установить значение поля <paramref name="index"/>
        /// </summary>      
        protected override bool SetValue(byte index, object value)
        {
            // A value is accepted only if the base class accepts it; otherwise false signals that
            // the index is not a settable field here.
            if (base.SetValue(index, value))
            {
                return true;
            }

            return false;
        }
        #endregion SetValue
        #endregion methods
    }
}
