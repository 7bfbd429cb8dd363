/*
 * Gives typed static access to runtime-model metadata. Each proxy class fetches one runtime
 * interface from RunTimeModelManagerFactory by a fixed Guid, then exposes its roles and attributes
 * by fixed positions in that interface's AllMembers list. Every member property calls
 * RunTimeInterface() again, casts the result to IRunTimeClassifier and casts the indexed entry to
 * IRunTimeRole or IRunTimeAttribute. Nothing is cached and the proxies share no state. The
 * positions only hold while the loaded model keeps its member order: a shorter list fails on
 * indexing, and an entry of another kind fails the cast.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Exposes only the interface lookup and maps no members by position.
    /// </summary>
    public static class ITablePropertyDefinitionDataProxy
    {
        /// <summary>
        /// The Guid literal is parsed on every call, and the factory's result is returned
        /// unchanged.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("133e6265-94bf-fb67-9886-ea90e1d461f5"));
    }
    public static class ITablePropertyValueDataProxy
    {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("bd9d8e56-12ec-0881-da55-f4688643f890"));
        /// <summary>
        /// Positions 7 to 10 are read as four consecutive roles. If the model reorders them, each
        /// property returns a different role of the same type instead of failing, so the cast alone
        /// cannot catch a shifted order.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleUniqueValues => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[7];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRows => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[8];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTablePropertyDefinitionColumn => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[9];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTablePropertyValueColumnData => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[10];
    }
    public static class ITablePropertyDefinitionColumnDataProxy
    {
        // Model member names, for rules set by member name.
        public const string TablePropertyValueRTEName = "TablePropertyValue";

        /// <summary>
        /// Same lookup pattern as the other proxies, keyed by this class's own Guid.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("1c3e8321-9197-f5af-3ecb-04ce6571c2c2"));
        /// <summary>
        /// Positions 37 and 38 show that AllMembers holds many more entries than this proxy names;
        /// only these two positions are mapped here.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTablePropertyValue => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[37];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTablePropertyValueColumnData => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[38];
    }
    /// <summary>
    /// Maps a single role of its interface.
    /// </summary>
    public static class ITablePropertyRowDataProxy
    {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("f80bbc22-b8a9-453d-ca81-c19249372162"));
        /// <summary>
        /// Reads position 13, which is expected to hold a role.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTablePropertyValue => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[13];
    }
    /// <summary>
    /// Mixes roles and an attribute within one member list.
    /// </summary>
    public static class ITablePropertyValueColumnDataProxy
    {
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface() => Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("a6d6dc2e-297b-5cfc-3fbb-efe2cc3c86de"));
        /// <summary>
        /// The attribute at position 2 sits between roles at 0, 1 and 3, so the kind is fixed per
        /// position. Casting an entry of the other kind throws InvalidCastException.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeWidth => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
        /// <summary>
        /// Roles start at position 0 here, unlike the other proxies.
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTablePropertyValue => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTablePropertyDefinitionColumn => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleMeasureUnit => (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
    }
}
