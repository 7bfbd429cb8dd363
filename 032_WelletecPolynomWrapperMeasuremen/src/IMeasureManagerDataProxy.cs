/*
 * Resolves a runtime interface from the factory by a fixed Guid; no member accessors are offered
 * here.
 */
namespace Welletec.Polynom.Wrapper.Measurements;

using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

public static class IMeasureManagerDataProxy
{
    public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("258d49bf-70c0-c083-5f94-7686804429ec")); }
}
