/*
 * Resolves the runtime-model interface for its fixed GUID via RunTimeModelManagerFactory; no
 * members are exposed by index.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkDefCatalogDataProxy
    {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() =>
            Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("d9d152a0-cf57-133c-09d0-11f4f68b5e91"));
    }
}
