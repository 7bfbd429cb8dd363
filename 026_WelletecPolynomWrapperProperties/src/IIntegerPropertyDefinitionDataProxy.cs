using System;
using ND=Welletec.Polynom.Engine.Runtimemodel;
using C=Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Класс интерфейса IIntegerPropertyDefinition для руководства доступом постановки к данным.
    /// </summary>
    public static class IIntegerPropertyDefinitionDataProxy
    {
        /// <summary>
        /// Получение исполняемого объекта.
        /// </summary>
        public static ND::Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // The fixed GUID identifies this definition in the runtime model, so it must stay
            // identical to the registered one. It is parsed and looked up again on every call.
            return ND::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("384C39CE-6036-D80E-2324-1CED3120477A"));
        }
    }
}
