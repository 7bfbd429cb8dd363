/*
 * Resolves the IReferencesManagerData runtime interface by GUID and exposes its Instances role,
 * the first entry in its member list.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IReferencesManagerDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("c769cc97-9245-b3e5-238e-3f7fc9db03e2"));//IReferencesManagerData
        }

        public static IRunTimeRole RoleInstances
        {
            get
            {
                // Each read repeats the GUID parse and the factory call, so the role is looked up
                // fresh rather than stored.
                return (IRunTimeRole) RunTimeInterface().AllMembers[0];//Welletec.Polynom.Wrapper.Common.IReferencesManagerData.Instances
            }
        }
    }
}
