/*
 * Exposes the role RoleValue, taken from position 4 of AllMembers of the runtime interface found
 * by a fixed GUID.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class IEnumStringPropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() =>
            RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("1e1f434b-c935-bcbc-9eeb-0a5c1ece9706"));

        #region --> Роли <--
        /// <summary>
        /// The cast assumes a role sits at index 4, and any other member type there throws
        /// InvalidCastException.
        /// </summary>
        public static IRunTimeRole RoleValue => (IRunTimeRole)RunTimeInterface().AllMembers[4];
        #endregion

    }
}
