/*
 * Resolves the sequence flow definition interface by GUID and reads two attributes at positions 7
 * and 8.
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
    public static class ISequenceFlowDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return (IRunTimeInterface)RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("1a514b33-4722-1c52-7463-a787d66c80ae"));
         }

        public static IRunTimeAttribute AttributeCommandName
        {
            // Positions 0 to 6 are skipped, so these indices depend on how many members the model
            // lists first; AllMembers must hold at least nine entries.
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[7]; }
        }
        public static IRunTimeAttribute AttributeCommandIconCode
        {
            get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[8]; }
        }
    }
}
