/*
 * Resolves the lane definition interface by GUID and returns three attributes at positions 0 to 2
 * and three roles at positions 3 to 5. LaneDefinitionData reads the same six indices in the same
 * order from its runtime class, so both must stay aligned with the model.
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
    public static class ILaneDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("545ab099-847b-6796-4755-66cac4277355"));
         }

        public static IRunTimeAttribute AttributeLaneDefinitionType
        {
            // Attributes occupy positions 0 to 2; a role at any of them would make the
            // IRunTimeAttribute cast throw.
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[0]; }
        }
        public static IRunTimeAttribute AttributePermissions
        {
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[1]; }
        }
        public static IRunTimeAttribute AttributeNature
        {
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[2]; }
        }
        public static IRunTimeRole RoleLanes
        {
            // Roles start at position 3, directly after the three attributes.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[3]; }
        }
        public static IRunTimeRole RoleBusinessProcessItems
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[4]; }
        }
        public static IRunTimeRole RoleBusinessProcess
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[5]; }
        }
    }
}
