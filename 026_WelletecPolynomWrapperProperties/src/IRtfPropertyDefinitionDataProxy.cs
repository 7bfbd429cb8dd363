/*
 * Exposes one static accessor that asks RunTimeModelManagerFactory for the runtime interface
 * identified by a fixed GUID. The factory is called anew on every call, and no result is kept in
 * this class.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IRtfPropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() {
            return RunTimeModelManagerFactory.GetRunTimeInterface(
                 	new System.Guid("595b8b9a-d39a-b0d8-62ec-85bbf3f19814")
            );
        }
    }
}
