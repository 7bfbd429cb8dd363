/*
 * Returns the run-time interface that the factory holds for one fixed GUID; the parse and lookup
 * run on every call, and nothing is kept between calls.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{

    public static class IAbleToHaveCodeDataProxy
    {

        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("9d0892dc-6844-4c30-856d-914871a216c3"));
        }

    }
}
