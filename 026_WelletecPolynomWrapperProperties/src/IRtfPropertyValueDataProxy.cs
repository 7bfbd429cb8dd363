/*
 * Resolves a runtime interface by a fixed GUID and exposes three of its attributes by their
 * position in AllMembers. Every property read resolves the interface again through
 * RunTimeInterface.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IRtfPropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() {
            return RunTimeModelManagerFactory.GetRunTimeInterface(
                 	new System.Guid("a389fd51-c106-f10b-ac00-b0fd990bc183")
            );
        }

        public static IRunTimeAttribute AttributeRtfValue {
            get {
                // The interface is cast to IRunTimeClassifier to reach AllMembers. The element at
                // index 4 must be an IRunTimeAttribute, or the cast throws InvalidCastException.
                return ((IRunTimeAttribute)((IRunTimeClassifier)(RunTimeInterface())).AllMembers[4]);
            }
        }

        public static IRunTimeAttribute AttributeTextValue {
            get {
                // Same lookup at index 5, directly after AttributeRtfValue.
                return ((IRunTimeAttribute)((IRunTimeClassifier)(RunTimeInterface())).AllMembers[5]);
            }
        }

        public static IRunTimeAttribute AttributeSignature {
            get {
                // Index 6; all three getters rely on the member order staying fixed.
                return ((IRunTimeAttribute)((IRunTimeClassifier)(RunTimeInterface())).AllMembers[6]);
            }
        }
    }
}
