/*
 * Exposes one role, RoleItems, taken from position 19 of AllMembers of the runtime interface found
 * by a fixed GUID.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class IEnumStringPropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface() =>
            RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("16dd4ba8-6faa-59a8-6e44-10f25c297763"));

        #region --> Роли <--
        /// <summary>
        /// Each read calls RunTimeInterface() anew, so the lookup is not cached here.
        /// </summary>
        public static IRunTimeRole RoleItems => (IRunTimeRole)RunTimeInterface().AllMembers[19];
        #endregion

    }
}
