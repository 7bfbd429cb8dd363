/*
 * Resolves the IStructureItemData runtime interface by GUID and exposes its UsersSource and
 * UsersInfoStorage roles, the first two members of its list, as typed role handles.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IStructureItemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("80645780-05a9-4134-a395-fb7e34f01e8b"));//IStructureItemData
        }

        public static IRunTimeRole RoleUsersSource
        {
            get
            {
                // Both getters go through RunTimeInterface, so they depend on the factory
                // returning this interface for the fixed GUID.
                return (IRunTimeRole) RunTimeInterface().AllMembers[0];//Welletec.Polynom.Wrapper.Common.IStructureItemData.UsersSource
            }
        }

        public static IRunTimeRole RoleUsersInfoStorage
        {
            get
            {
                // Index 1 follows UsersSource at 0; swapping their order in the model would swap
                // what these two properties return.
                return (IRunTimeRole) RunTimeInterface().AllMembers[1];//Welletec.Polynom.Wrapper.Common.IStructureItemData.UsersInfoStorage
            }
        }
    }
}
