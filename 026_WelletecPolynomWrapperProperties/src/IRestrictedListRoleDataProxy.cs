/*
 * Gives a static, instance-free view of the four roles of the interface identified by a fixed
 * Guid. Each property resolves that interface again and casts the member at one of positions 0 to
 * 3 to IRunTimeRole, so the model must keep these four roles at those positions in this order.
 * RestrictedListRoleData reads the same positions from its runtime class, so reordering the model
 * shifts both.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IRestrictedListRoleDataProxy
    {       
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("d3336212-f29d-ed12-3238-2fe4c3e21458"));
        }       

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRestrictedList
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRoles
        {
            get
            {
                // RoleRoles here is position 1 of this interface, not position 8 as in
                // IRestrictedListDataProxy: the name is the same, but the classifier and the index
                // differ.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
            }
        }               
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAdditionalUserOptions
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[2];
            }
        }               
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAdditionalUserOptionsRestrictedListRolesData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[3];
            }
        }              
    }
}
