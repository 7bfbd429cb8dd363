/*
 * Only looks up one runtime interface by a fixed GUID and offers no member accessors over it.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;
public static class IDocumentGroupDataProxy
{
    public static IRunTimeInterface RunTimeInterface()
    {
        return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("c81405a1-2f29-592f-a4ad-634522abcb8b"));
    }

}
