/*
 * Gives static access to the two roles of the interface found by its fixed Guid. The interface is
 * resolved again on each read, and the members at positions 0 and 1 are cast to IRunTimeRole. Both
 * positions must hold roles in the model's order, or the cast throws.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IRestrictedListGroupPropertyOwnerDataProxy
    {       
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("950ff2ff-67a7-4d00-1ee0-f602c64d30a8"));
        }       
        
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRestrictedLists
        {
            get
            {
                // Position 0 is read as the restricted-list end and position 1 as the
                // group-property-owner end.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleGroupPropertyOwners
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1];
            }
        }              
    }
}
