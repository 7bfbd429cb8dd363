/*
 * Exposes the attributes and roles of one runtime-model interface by position. RunTimeInterface
 * looks the interface up in RunTimeModelManagerFactory by a fixed GUID. Every property calls it
 * again, reads AllMembers at a hard-coded index and casts the entry to IRunTimeAttribute or
 * IRunTimeRole. Nothing is cached, so each read repeats the factory lookup. Attributes sit at
 * indexes 15 to 19 and roles at 20 to 36, and lower indexes are not exposed. The string constants
 * name members for callers that match by name instead of by index.
 */
namespace Welletec.Polynom.Wrapper.Properties {
	public static class IContractPropertySourceDataProxy {
		// Model member names, for rules set by member name.
		public const string FormulaAppointerRTEName = "FormulaAppointer";
		/// <summary>
		/// Like the one above, these are const, so their values are copied into each calling
		/// assembly at compile time, and a change here reaches callers only after they are rebuilt.
		/// </summary>
		public const string FormulaOwnerRTEName = "FormulaOwner";
		public const string InPropertyConditionsRTEName = "InPropertyConditions";
		public const string PropValueOwnerImplRTEName = "PropValueOwnerImpl";
		public const string PropValueOwnerRTEName = "PropValueOwner";
		public const string UniqueValuesRTEName = "UniqueValues";

        /// <summary>
        /// The GUID string is parsed on every call and decides which interface the fixed indexes
        /// below refer to, so pointing it at another interface would make every property read a
        /// different member.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
            return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("aae08d40-5b31-5f64-8492-84e5009d6126"));
        }
        /// <summary>
        /// A direct cast throws InvalidCastException if the slot holds something that is not an
        /// IRunTimeAttribute, while a null slot comes back as null.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(RunTimeInterface().AllMembers[15]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributePosition {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(RunTimeInterface().AllMembers[16]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsCodeHash {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(RunTimeInterface().AllMembers[17]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDisplayName {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(RunTimeInterface().AllMembers[18]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeIsNameManuallySet {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(RunTimeInterface().AllMembers[19]);
            }
        }
        /// <summary>
        /// ContainingItem is at index 20 and NestedItem at 21 here, while
        /// INestedContractPropertySourceWrapperDataProxy puts NestedItem at 3 and ContainingItem at
        /// 4 of its own interface, so indexes cannot be carried over between proxies.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainingItem {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[20]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedItem {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[21]);
            }
        }
        /// <summary>
        /// This property is declared before the NestedItem variant but reads index 23, one past it.
        /// Only the index decides which member is returned, so reordering these properties changes
        /// nothing, while renumbering does.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedContractPropertySourceWrapperData_ContainingItem {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[23]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedContractPropertySourceWrapperData_NestedItem {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[22]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInnerMeasureUnit {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[24]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptManager {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[25]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContract {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[26]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertySource {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[27]);
            }
        }
        /// <summary>
        /// This role at 28 is linked to the PropValueOwnerRTEName constant above only by name, and
        /// nothing here checks that the member at index 28 carries that name.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropValueOwner {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[28]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValueData {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[29]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleUniqueValues {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[30]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleFormulaOwner {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[31]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerFormulaData {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[32]);
            }
        }
        /// <summary>
        /// The element-factory roles come in pairs, each plain role followed by its
        /// ContractPropertySource counterpart at the next index: 33 and 34, then 35 and 36.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTable {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[33]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTableContractPropertySource {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[34]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactory {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[35]);
            }
        }
        /// <summary>
        /// Index 36 is the highest read here, so the interface must list at least 37 members for
        /// every property to resolve.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryContractPropertySource {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[36]);
            }
        }
    }
}
