/*
 * Resolves the start event definition interface by GUID and reads one role from it.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Tickets;
namespace Welletec.Polynom.Wrapper.Tickets
{
    public static class IStartEventDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("00cab2bf-628f-06a4-68a9-f9eb43e6607e"));
         }

        public static IRunTimeRole RoleBusinessProcessDefinition
        {
            // Position 7, while the finish event proxy finds its role of the same name at 12, so
            // each index holds only for its own interface.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[7]; }
        }
    }
}
