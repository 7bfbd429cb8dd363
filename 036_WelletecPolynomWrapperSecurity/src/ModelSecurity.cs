using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Метамодель Welletec.Security.
    /// </summary>
    [Engine.Metamodel.StandardStereotypes.IsModelClass()]
    public static class ModelSecurity
    {
        /// <summary>
        /// Развернуть.
        /// </summary>
        public static void Deploy(ICoreObjectManager objectManager)
        {
        }
        
        /// <summary>
        /// Открыть пространство объектов.
        /// </summary>
        public static void OpenObjectSpace(ICoreObjectManager objectManager)
        {
        }
    }
}
