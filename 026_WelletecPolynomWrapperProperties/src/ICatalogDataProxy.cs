/*
 * Looks up the ICatalogData runtime interface by a fixed GUID and exposes its StandardReference
 * role by its position in that interface's member list.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ICatalogDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("af71e649-46e8-5975-b05b-798fed1a677c"));//ICatalogData
        }

        public static IRunTimeRole RoleStandardReference
        {
            get
            {
                // Position 26 must match the model's member order: if the order shifts, this
                // returns another member or the cast throws.
                return (IRunTimeRole) RunTimeInterface().AllMembers[26];//Welletec.Polynom.Wrapper.Common.ICatalogData.StandardReference
            }
        }
    }
}
