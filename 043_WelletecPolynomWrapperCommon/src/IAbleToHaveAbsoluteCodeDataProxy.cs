/*
 * Fetches a run-time interface by a fixed GUID and returns its first member cast to an attribute
 * on every read.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{

    public static class IAbleToHaveAbsoluteCodeDataProxy
    {

        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("054b54f3-944d-454d-82c7-06dca1010a0f"));
        }

        public static IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                // Index 0 follows the interface's member order, and a member there that is not an
                // attribute makes the cast throw.
                return (IRunTimeAttribute)RunTimeInterface().AllMembers[0];
            }
        }

    }
}
