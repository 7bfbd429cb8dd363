/*
 * Resolves one runtime-model interface by a fixed GUID through RunTimeModelManagerFactory and
 * exposes four of its classifier members as three typed attributes and one role. Each property
 * calls RunTimeInterface() again, casts the result to IRunTimeClassifier and picks an entry of
 * AllMembers by fixed position, so nothing is cached between accesses.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IJoinPointsCountDataProxy
    {
        /// <summary>
        /// Every property below goes through this call, so each access repeats the GUID parse and
        /// the factory lookup.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() =>
            Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("2287e073-45e8-9957-face-90eedaf8444a"));
        /// <summary>
        /// Positions 0 to 2 must hold attributes and position 3 a role. If the classifier's member
        /// order changes, a cast throws InvalidCastException, or another member of the same kind is
        /// returned without error.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeMinValue => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeMaxValue => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeIsRange => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkDefinitionEnd => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
    }
}
