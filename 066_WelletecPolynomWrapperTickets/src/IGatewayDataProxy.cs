/*
 * Provides only the lookup of the gateway's runtime interface, found by a fixed identifier rather
 * than by a CLR type.
 */
#region File IGatewayDataProxy.cs

#region Using

using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

#endregion

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///  Шлюз, позволяющий контролировать дальнейшее исполнение процесса
    /// </summary>
    public static class IGatewayDataProxy
    {
        #region .RunTimeInterface

        public static IRunTimeInterface RunTimeInterface()
        {
            // Parses the identifier on every call. No member accessors follow, so callers work
            // with the returned interface directly.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("0cfc8810-0dc0-e097-0998-ef73fdf0c667"));
        }

        #endregion

    }
}

#endregion
