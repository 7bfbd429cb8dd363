/*
 * Gives static, instance-free access to members of the runtime-model interface found by a fixed
 * Guid. Each property calls RunTimeInterface() again, takes the member at a fixed position in
 * AllMembers and casts it to an attribute or a role. Positions 3 to 7 must therefore hold
 * attributes and positions 8 to 11 roles, in the model's member order. Positions 0 to 2 are not
 * exposed here. RestrictedListData's static members read the same positions under the same names,
 * so both depend on one member order.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IRestrictedListDataProxy
    {       
        // Model member names, for rules set by member name.
        public const string GroupPropertyOwnersRTEName = "GroupPropertyOwners";
        public const string RestrictedListGroupPropertyOwnerDataRTEName = "RestrictedListGroupPropertyOwnerData";
        /// <summary>
        /// Resolves the interface through the factory on every call, and nothing in this class
        /// caches it, so each property read below makes one lookup.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("73851652-124a-203b-2e70-2a2146fdc7c5"));
        }       

        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeIsMandatory
        {
            get
            {
                // Position 3 must hold an attribute. A role there would make this cast throw
                // InvalidCastException, and a member list shorter than four entries would make the
                // index throw.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[3];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeCode
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[4];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeCode_H1
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[5];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeCode_H2
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[6];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDefaultValue
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[7];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRoles
        {
            get
            {
                // From position 8 onward the members are cast to IRunTimeRole, so the split
                // between attributes at 7 and roles at 8 is part of what these accessors rely on.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[8];
            }
        }               
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRestrictedListRoleData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[9];
            }
        }
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleGroupPropertyOwners
        {
            get
            {
                // This role has the same name as the value in GroupPropertyOwnersRTEName. However,
                // nothing in this code links that constant to position 10, so a change in member
                // order would have to be matched by hand.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[10];
            }
        }               
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRestrictedListGroupPropertyOwnerData
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[11];
            }
        }              
    }
}
