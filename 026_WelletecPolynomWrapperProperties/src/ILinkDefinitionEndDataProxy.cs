/*
 * Resolves the runtime-model interface for a fixed GUID and exposes twelve of its classifier
 * members: four attributes at positions 6 to 9 and eight roles at positions 10 to 17. Each
 * property calls RunTimeInterface() again, casts the result to IRunTimeClassifier and indexes
 * AllMembers, so results are never cached and every access pays for the factory lookup. Positions
 * 0 to 5 are not exposed here.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ILinkDefinitionEndDataProxy
    {
        /// <summary>
        /// The returned interface must also be an IRunTimeClassifier. Otherwise each property's
        /// cast throws InvalidCastException before any index is read.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() =>
            Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("a5da1fcd-7545-6586-f4f6-aa1cc816a9c3"));
        /// <summary>
        /// The four attributes sit at consecutive positions 6, 7, 8 and 9, in declaration order. A
        /// member inserted before them in the model would shift every index in this class.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeMultiplicity => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[6];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[7];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeInnerCode => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[8];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeRefersAs => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[9];
        /// <summary>
        /// From position 10 on, the members are read as roles. An attribute at one of these
        /// positions makes the IRunTimeRole cast throw, while a different role at the same position
        /// is returned without error.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInPropertySources => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[10];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCompatibilityConditions => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[11];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkDefinition => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[12];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleScopes => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[13];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkDefinitionEndScopeData => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[14];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinks => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[15];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleComplexConditionForScopesRestriction => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[16];
        /// <summary>
        /// Position 17 is the highest index used, so AllMembers must hold at least 18 entries or
        /// this property fails when accessed.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleJoinPointsCount => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[17];
    }
}
