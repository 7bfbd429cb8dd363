/*
 * Exposes members of the business process item definition interface, found by GUID, as typed
 * handles chosen by position in AllMembers. Index 0 is cast to IRunTimeAttribute and indices 1 to
 * 6 to IRunTimeRole, so a change in the model's member order changes what each property returns
 * without any compile error.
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
    public static class IBusinessProcessItemDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("247a96b0-7e48-cff6-7336-6183fa74b3e0"));
         }

        public static IRunTimeAttribute AttributeOptions
        {
            // The only attribute read from this interface; a role at this position would make the
            // cast throw when the getter runs.
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[0]; }
        }
        public static IRunTimeRole RoleRealizations
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
        }
        public static IRunTimeRole RolePrevNodes
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[2]; }
        }
        public static IRunTimeRole RoleNextNodes
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[3]; }
        }
        public static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_PrevNodes
        {
            // Reads index 5, while the NextNodes counterpart below reads index 4, so property
            // order here does not follow member order; changing either number changes which end
            // each name returns.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[5]; }
        }
        public static IRunTimeRole RoleBusinessProcessItemDefinitionNextNodesToPrevNodesData_NextNodes
        {
            // Index 4, paired with the PrevNodes property above at index 5.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[4]; }
        }
        public static IRunTimeRole RoleLane
        {
            // Index 6 is the highest position read, so the interface must list at least seven
            // members.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[6]; }
        }
    }
}
