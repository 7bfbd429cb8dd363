/*
 * Marks a model class whose Deploy and OpenObjectSpace hooks take an object manager and return
 * without touching it.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;

namespace Welletec.Polynom.Wrapper.Common
{
    [IsModelClass]
    public static class ModelCommon
    {
        public static void Deploy(ICoreObjectManager objectManager)
        {
        }

        public static void OpenObjectSpace(ICoreObjectManager objectManager)
        {

        }

    }
}
