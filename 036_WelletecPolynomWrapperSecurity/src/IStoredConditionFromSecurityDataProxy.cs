/*
 * Exposes a single role of the interface with this GUID, read from AllMembers position 1. Position
 * 0 is not used here.
 */
namespace Welletec.Polynom.Wrapper.Security
{
    using System;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public static class IStoredConditionFromSecurityDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("6ed852d5-5355-46a0-b1a5-f858e022a939"));
        }

        public static IRunTimeRole RoleUserOptions => (IRunTimeRole)RunTimeInterface().AllMembers[1];
    }
}
