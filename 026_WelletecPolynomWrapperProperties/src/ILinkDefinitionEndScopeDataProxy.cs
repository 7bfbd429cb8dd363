/*
 * Resolves the runtime-model interface for a fixed GUID and exposes one attribute and two roles,
 * each taken from AllMembers by fixed position on every access.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkDefinitionEndScopeDataProxy
    {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() =>
            Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("9f659dbe-b9ed-f21e-b6c8-3829e8b7bf8d"));
        /// <summary>
        /// The attribute sits at position 2, after the two roles at positions 0 and 1, so
        /// declaration order here does not follow index order. Keep each name tied to its own index
        /// when moving lines.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkDefinitionEnds => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleScopes => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
    }
}
