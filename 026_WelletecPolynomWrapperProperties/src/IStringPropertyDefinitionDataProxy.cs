/*
 * Exposes one static accessor that asks RunTimeModelManagerFactory for the runtime interface with
 * a fixed GUID. The lookup is repeated on every call, and nothing is stored in this class.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IStringPropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() {
            return RunTimeModelManagerFactory.GetRunTimeInterface(
                 	new System.Guid("dffe3a5c-825b-21df-ac65-4b60a4283915")
            );
        }
    }
}
