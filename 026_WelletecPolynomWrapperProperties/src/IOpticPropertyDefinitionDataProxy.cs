using System;
using ND=Welletec.Polynom.Engine.Runtimemodel;
using C=Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Класс интерфейса IOpticPropertyDefinition для руководства доступом постановки к данным.
    /// </summary>
    public static class IOpticPropertyDefinitionDataProxy
    {
        /// <summary>
        /// Получение исполняемого объекта.
        /// </summary>
        public static ND::Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // The fixed GUID must stay identical to the registered one. No result is cached, so
            // the lookup runs on every call.
            return ND::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("5AA96285-F61D-26C9-6F65-94F5AC8231B6"));
        }
    }
}
