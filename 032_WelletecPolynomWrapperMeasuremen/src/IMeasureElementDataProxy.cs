/*
 * Resolves a runtime interface by a fixed Guid and exposes one of its members as an attribute.
 */
namespace Welletec.Polynom.Wrapper.Measurements;

using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

public static class IMeasureElementDataProxy
{
    public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("2c2e2c49-d949-c08e-fb71-fa9819cb5a9b")); }
    /// <summary>
    /// Slot 3 is the same position MeasureElementData reads as AttributeCode.
    /// </summary>
    public static IRunTimeAttribute AttributeCode { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]); } }
}
