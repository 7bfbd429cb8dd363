/*
 * Resolves the business process definition runtime interface by a fixed GUID and exposes its four
 * roles by position. Indices 0 to 3 and their order match the Role properties of
 * BusinessProcessDefinitionData, which reads the same positions from the runtime class instead.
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
    public static class IBusinessProcessDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // The GUID text is parsed on every call; Guid.Parse throws FormatException on
            // malformed text.
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("9b3f0ac7-2ad2-c0d5-d43b-34728fbff4e8"));
         }

        public static IRunTimeRole RoleBusinessProcesses
        {
            // Each getter calls RunTimeInterface again, so reading several roles repeats the parse
            // and the lookup.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }
        public static IRunTimeRole RoleStartEvent
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
        }
        public static IRunTimeRole RoleLanes
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[2]; }
        }
        public static IRunTimeRole RoleFinishEvent
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[3]; }
        }
    }
}
