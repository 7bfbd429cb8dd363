/*
 * Resolves the finish event definition interface by GUID and reads a single role from it.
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
    public static class IFinishEventDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("5e66b56a-6078-8ee3-1cf5-5a86af2a2b46"));
         }

        public static IRunTimeRole RoleBusinessProcessDefinition
        {
            // Position 12, so the interface must list at least thirteen members; the twelve before
            // it are not read here.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[12]; }
        }
    }
}
