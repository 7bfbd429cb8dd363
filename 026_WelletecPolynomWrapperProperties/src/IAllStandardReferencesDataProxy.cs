/*
 * Resolves the IAllStandardReferencesData runtime interface from the model manager factory by its
 * fixed GUID.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IAllStandardReferencesDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // The GUID is parsed and looked up again on every call, since nothing here stores the
            // result.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("7aa275dc-f92a-ec52-6383-6f63e4133e32"));//IAllStandardReferencesData
        }
    }
}
