#region File IBusinessProcessUsersSourceDataProxy.cs

#region Using

using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

#endregion

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///  Объект, содержащий список бизнес-процессов, в котором стартовое событие содержит подбор пользователя
    /// или элемент данного бизнес-процесса.
    /// </summary>
    public static class IBusinessProcessUsersSourceDataProxy
    {
        #region .RunTimeInterface

        public static IRunTimeInterface RunTimeInterface()
        {
            // The interface is found by a fixed identifier, not by a CLR type, so this string must
            // match the model's identifier exactly. Guid.Parse throws FormatException on a
            // malformed value.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("ff350975-3041-4939-b84a-e78675e446e4"));
        }

        #endregion
        #region .RoleBusinessProcess

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleBusinessProcess
        {
            // The only member, at position 0.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }

        #endregion

    }
}

#endregion
