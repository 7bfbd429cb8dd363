/*
 * Resolves the IReferenceEntryItemData runtime interface by GUID and exposes its EntryReference
 * and Entry roles at positions 1 and 2 of its members.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IReferenceEntryItemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("b6ccdf88-4031-5ab8-fcc3-43f827ec6b8e"));//IReferenceEntryItemData
        }

        public static IRunTimeRole RoleEntryReference
        {
            get
            {
                // Position 0 of this list is skipped: the roles start at 1, so the first member
                // cannot be reached through this class.
                return (IRunTimeRole) RunTimeInterface().AllMembers[1];//Welletec.Polynom.Wrapper.Common.IReferenceEntryItemData.EntryReference
            }
        }

        public static IRunTimeRole RoleEntry
        {
            get
            {
                // The cast is direct, so a member at position 2 that is not a role throws instead
                // of giving null.
                return (IRunTimeRole) RunTimeInterface().AllMembers[2];//Welletec.Polynom.Wrapper.Common.IReferenceEntryItemData.Entry
            }
        }
    }
}
