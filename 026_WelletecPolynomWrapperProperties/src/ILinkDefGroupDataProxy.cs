/*
 * Resolves the runtime-model interface for its fixed GUID via RunTimeModelManagerFactory; no
 * classifier members are exposed.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkDefGroupDataProxy
    {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() =>
            Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("f209291b-59d5-3754-13ce-d7174dcca8cf"));
    }
}
