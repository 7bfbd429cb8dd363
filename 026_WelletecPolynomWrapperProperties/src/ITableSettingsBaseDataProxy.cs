/*
 * Only resolves one runtime interface by a fixed GUID. Unlike its sibling classes, it exposes no
 * member handles.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using System;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

using Welletec.Polynom.Engine;

namespace Welletec.Polynom.Wrapper.Properties
{
    public static class ITableSettingsBaseDataProxy
    {
        /// <summary>
        /// Parses the GUID and asks the factory again on every call, with no stored result.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("dde4e787-cf4b-4f14-bb42-e509cea25bd4"));
        }
    }
}
