/*
 * Returns the run-time interface registered under one fixed GUID; unlike most of the proxies
 * beside it, it exposes no members of that interface.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{

    public static class IHavingSiblingsDataProxy
    {

        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("a6b85261-9c62-4fe8-b681-e49ecbe1963b"));
        }

    }
}
