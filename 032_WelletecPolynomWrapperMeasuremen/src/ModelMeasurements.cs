/*
 * Marked with IsModelClass, exposes two static hooks taking an ICoreObjectManager; neither reads
 * nor changes anything.
 */
namespace Welletec.Polynom.Wrapper.Measurements;

using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;

[IsModelClass]
public static class ModelMeasurements
{
    public static void Deploy(ICoreObjectManager objectManager)
    {
    }

    public static void OpenObjectSpace(ICoreObjectManager objectManager)
    {
    }
}
