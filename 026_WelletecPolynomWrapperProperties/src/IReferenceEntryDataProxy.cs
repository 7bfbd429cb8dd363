/*
 * Resolves the IReferenceEntryData runtime interface by GUID and exposes its first two members,
 * EntryReference and ReferenceEntryItemData, as roles.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IReferenceEntryDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("f17b8cc3-9fd5-4537-885a-c8fcb1a21950"));//IReferenceEntryData
        }

        public static IRunTimeRole RoleEntryReference
        {
            get
            {
                // Index 0 is the first member of this interface's own list; positions are not
                // shared with other interfaces.
                return (IRunTimeRole) RunTimeInterface().AllMembers[0];//Welletec.Polynom.Wrapper.Common.IReferenceEntryData.EntryReference
            }
        }

        public static IRunTimeRole RoleReferenceEntryItemData
        {
            get
            {
                // This role is at position 1 here but at 11 under the same name in
                // IReferenceDataProxy, because each interface numbers its members separately.
                return (IRunTimeRole) RunTimeInterface().AllMembers[1];//Welletec.Polynom.Wrapper.Common.IReferenceEntryData.ReferenceEntryItemData
            }
        }
    }
}
