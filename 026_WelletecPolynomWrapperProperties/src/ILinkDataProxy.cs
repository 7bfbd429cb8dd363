/*
 * Resolves a runtime-model interface by its fixed GUID and exposes six of its classifier members
 * as roles, each read from AllMembers by fixed index on every access.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkDataProxy
    {
        /// <summary>
        /// Each role property calls this again, so the GUID parse and the factory lookup are
        /// repeated per access and no result is cached.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() =>
            Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("8c62d3ef-b83e-29aa-2dfe-815549a4150d"));
        /// <summary>
        /// Index 0 is not exposed here; the roles start at position 1.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDstLink => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSrcLink => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
        /// <summary>
        /// The indices here are not in declaration order: the DstLink variant reads position 4 and
        /// the SrcLink variant reads position 3. Moving lines must keep each name bound to its own
        /// index rather than renumbering them in sequence.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkInstanceData_DstLink => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkInstanceData_SrcLink => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
        /// <summary>
        /// Casting to IRunTimeRole throws InvalidCastException if the member at that position is
        /// not a role. If a different role sits there, it is returned without error.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkedItem => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[5];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkDefEnd => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[6];
    }
}
