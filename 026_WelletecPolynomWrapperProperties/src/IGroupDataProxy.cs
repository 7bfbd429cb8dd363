/*
 * Looks up the IGroupData runtime interface by GUID and exposes its ElementFactory role, plus a
 * member-name constant for rules that match members by name.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IGroupDataProxy
    {
        // Model member names, for rules set by member name.
        public const string SecurityRTEName = "Security";

        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("65d09969-144c-ac2d-f711-c03760f2add6"));//IGroupData
        }

        public static IRunTimeRole RoleElementFactory
        {
            get
            {
                // The role is found by position 50, not by name as the constant above is, so
                // reordering the model's members changes what this returns.
                return (IRunTimeRole) RunTimeInterface().AllMembers[50];//Welletec.Polynom.Wrapper.Common.IGroupData.ElementFactory
            }
        }
    }
}
