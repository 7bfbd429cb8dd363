/*
 * Exposes one attribute and two roles of the runtime interface found by a fixed GUID, each taken
 * from its AllMembers list by a fixed position.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class IEnumStringItemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() =>
            RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("90aa3fa9-4028-eaf6-c022-495f80b0ec75"));

        #region --> Атрибуты <--
        /// <summary>
        /// Every read repeats the factory lookup, and a member of another type at that position
        /// makes the cast throw InvalidCastException.
        /// </summary>
        public static IRunTimeAttribute AttributeValue => (IRunTimeAttribute)RunTimeInterface().AllMembers[4];
        #endregion

        #region --> Роли <--
        public static IRunTimeRole RolePropertyDefinition => (IRunTimeRole)RunTimeInterface().AllMembers[5];
        public static IRunTimeRole RolePropValueEnum => (IRunTimeRole)RunTimeInterface().AllMembers[6];
        #endregion

    }
}
