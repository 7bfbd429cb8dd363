/*
 * Gives typed, by-position access to the members of one runtime-model interface, which
 * RunTimeInterface looks up through RunTimeModelManagerFactory by a fixed GUID. Each role property
 * calls RunTimeInterface again, takes the entry of AllMembers at a hard-coded index and casts it
 * to IRunTimeRole, so nothing is cached and every read repeats the lookup. The constants give
 * member names as plain strings for code that matches members by name rather than by position.
 */
namespace Welletec.Polynom.Wrapper.Properties {
	public static class IContractDataProxy {
		// Model member names, for rules set by member name.
		public const string ContractRealizationDataRTEName = "ContractRealizationData";
		public const string ContractRealizerRTEName = "ContractRealizer";
		public const string InSearchConditionRTEName = "InSearchCondition";

        /// <summary>
        /// The GUID literal is parsed on every call, and the interface it selects must hold roles
        /// at indexes 3 to 7, or the casts below throw InvalidCastException.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
            return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("da7ca377-a72c-43b2-b4a3-fb2b8e778142"));
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropertySources {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[3]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractRealizer {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[4]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractRealizationData {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[5]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertySources {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[6]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInSearchCondition {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[7]);
            }
        }
    }
}
