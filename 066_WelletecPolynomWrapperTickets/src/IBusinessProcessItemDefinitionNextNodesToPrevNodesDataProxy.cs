/*
 * Exposes the two roles NextNodes and PrevNodes of a runtime interface found by a fixed GUID,
 * taken by position 0 and 1.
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
    public static class IBusinessProcessItemDefinitionNextNodesToPrevNodesDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // Looked up again on every role read, since nothing is cached.
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("3b8797a4-4bfc-f668-85b4-1f6a771680d7"));
         }

        public static IRunTimeRole RoleNextNodes
        {
            // Position 0 here; the item definition proxy exposes roles ending in the same names at
            // positions 4 and 5 of its own interface.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }
        public static IRunTimeRole RolePrevNodes
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
        }
    }
}
