/*
 * Gives typed access to the IElementData runtime interface and two of its roles, Viewpoint and
 * ViewpointItemData, which sit next to each other at positions 32 and 33 of its member list. Each
 * getter resolves the interface again through the factory before indexing.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IElementDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("d7e35361-b1c2-912c-63ef-a7ce1c02bdbb"));//IElementData
        }

        public static IRunTimeRole RoleViewpoint
        {
            get
            {
                // The cast is direct, so a member at this position that is not a role throws
                // InvalidCastException instead of giving null.
                return (IRunTimeRole) RunTimeInterface().AllMembers[32];//Welletec.Polynom.Wrapper.Common.IElementData.Viewpoint
            }
        }

        public static IRunTimeRole RoleViewpointItemData
        {
            get
            {
                return (IRunTimeRole) RunTimeInterface().AllMembers[33];//Welletec.Polynom.Wrapper.Common.IElementData.ViewpointItemData
            }
        }
    }
}
