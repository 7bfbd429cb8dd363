/*
 * Resolves another runtime-model interface by its own fixed GUID and exposes the two roles at
 * AllMembers indexes 3 and 4, fetching the interface from RunTimeModelManagerFactory again on each
 * property read.
 */
namespace Welletec.Polynom.Wrapper.Properties {
	public static class INestedContractPropertySourceWrapperDataProxy {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() {
            return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("74b0592b-19d8-9a0f-83b4-b2cd55bfb96e"));
        }
        /// <summary>
        /// Index 3 gives the nested item and 4 the containing item, so reordering the interface's
        /// members would swap what these two return.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleNestedItem {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[3]);
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainingItem {
            get {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(RunTimeInterface().AllMembers[4]);
            }
        }
    }
}
