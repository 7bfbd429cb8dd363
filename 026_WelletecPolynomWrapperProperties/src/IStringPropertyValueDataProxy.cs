/*
 * Resolves a runtime interface by a fixed GUID and exposes one of its attributes, AttributeValue,
 * which re-resolves the interface on every read.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IStringPropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() {
            return RunTimeModelManagerFactory.GetRunTimeInterface(
                 	new System.Guid("a113f3f3-bf90-0bd0-71b5-c6d6ce25ca3c")
            );
        }

        public static IRunTimeAttribute AttributeValue {
            get {
                // Reaches AllMembers through a cast to IRunTimeClassifier and takes index 4, the
                // same position AttributeRtfValue uses in its own interface.
                return ((IRunTimeAttribute)((IRunTimeClassifier)(RunTimeInterface())).AllMembers[4]);
            }
        }
    }
}
