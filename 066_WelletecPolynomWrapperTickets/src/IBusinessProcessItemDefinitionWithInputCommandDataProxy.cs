/*
 * Exposes five attributes of the item definition with an input command, resolving the runtime
 * interface by GUID and taking members 0 to 4 by position. Every member is cast to
 * IRunTimeAttribute; no roles are read from this interface.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Tickets;
namespace Welletec.Polynom.Wrapper.Tickets
{
    public static class IBusinessProcessItemDefinitionWithInputCommandDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // Each attribute getter calls this, so the parse and lookup run once per property
            // read.
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("90fc70ce-0647-4e8e-b9fe-c8bd39f22ff4"));
         }

        public static IRunTimeAttribute AttributeInputCommandName
        {
            // The property name is the only link between a position and its meaning; reordering
            // members in the model silently changes what each getter returns.
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[0]; }
        }
        public static IRunTimeAttribute AttributeInputEventHeaderFoundation
        {
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[1]; }
        }
        public static IRunTimeAttribute AttributeInputStatusValue
        {
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[2]; }
        }
        public static IRunTimeAttribute AttributeInputNotificationHeader
        {
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[3]; }
        }
        public static IRunTimeAttribute AttributeInputCommandIconCode
        {
            // Index 4 is the highest read, so the interface needs at least five members.
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[4]; }
        }
    }
}
