/*
 * Resolves the event definition runtime interface from a fixed GUID; only the interface itself is
 * exposed and no members are read by position.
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
    public static class IEventDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("61852638-eac1-98fb-a222-e5443dd6cc8c"));
         }

    }
}
