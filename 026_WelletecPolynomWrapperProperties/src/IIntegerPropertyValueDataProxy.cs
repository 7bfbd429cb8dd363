using System;
using ND=Welletec.Polynom.Engine.Runtimemodel;
using C=Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Класс интерфейса IIntegerPropertyValue для руководства доступом постановки к данным.
    /// </summary>
    public static class IIntegerPropertyValueDataProxy
    {
        /// <summary>
        /// Получение исполняемого объекта.
        /// </summary>
        public static ND::Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // The GUID is parsed and looked up on every call, and AttributeValue calls this too.
            // AttributeValue reads AllMembers by position 4, so it depends on the member order
            // staying unchanged.
            return ND::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("FFDFA078-63FE-6CCE-EE72-23C445477BE1"));
        }

        /// <summary>
        /// Получение значения.
        /// </summary>
        public static ND::Interfaces.IRunTimeAttribute AttributeValue => (ND::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[4];

    }
}
