/*
 * Resolves the runtime-model interface for a fixed GUID and exposes three roles at positions 13,
 * 14 and 15 of AllMembers, resolving the interface again on every access.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkInstanceDataProxy
    {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() =>
            Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("35a8f657-8a92-53d2-22ea-52d6e56be30f"));
        /// <summary>
        /// Positions 0 to 12 are not exposed here. SrcLink comes before DstLink at 13 and 14, the
        /// reverse of ILinkDataProxy, where RoleDstLink reads 1 and RoleSrcLink reads 2.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSrcLink => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[13];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDstLink => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[14];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleClonedPropertyImpl => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[15];
    }
}
