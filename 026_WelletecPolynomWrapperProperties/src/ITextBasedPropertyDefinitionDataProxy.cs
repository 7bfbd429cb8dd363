/*
 * Exposes one static accessor that asks RunTimeModelManagerFactory for the runtime interface with
 * a fixed GUID. No result is stored, so each call performs the lookup again.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ITextBasedPropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() {
            return RunTimeModelManagerFactory.GetRunTimeInterface(
                 	new System.Guid("1de145ca-57b9-d137-a1b0-479c6ab33e12")
            );
        }
    }
}
