/*
 * Exposes a wrapped business process gateway as an API object built on BusinessProcessItemImpl. It
 * keeps a typed reference to the wrapped gateway and adds no operations or settable fields of its
 * own. Every field write is therefore decided by the base class.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Класс, описывающий реализацию Gateway    ///  /// Шлюз: элемент бизнес-процесса
    /// </summary>
    internal class GatewayImpl : BusinessProcessItemImpl, IGatewayImpl
    {
        #region constructors
        /// <summary>
        /// Конструктор
        /// </summary>   
        internal GatewayImpl(ObjectManager objectManager, IGateway fullMdmGateway)
            : base(objectManager, Welletec.Polynom.Api.Metadata.Meta.Meta.Gateway, fullMdmGateway)
        {
            // Holds the same wrapped object passed to the base constructor, typed as IGateway for
            // direct access.
            Gateway = fullMdmGateway;
        }
        #endregion constructors

        /// <summary>
        /// Шлюз: элемент бизнес-процесса
        /// </summary>
        public IGateway Gateway { get; }

        #region methods
        #region SetValue
        /// <summary>
        /// Установить значение поля <paramref name="index"/>
        /// </summary>      
        protected override bool SetValue(byte index, object value)
        {
            // A value is accepted only if the base class accepts it; otherwise false reports the
            // index as not settable here.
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
