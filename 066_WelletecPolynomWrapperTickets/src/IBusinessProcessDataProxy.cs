#region File IBusinessProcessDataProxy.cs

#region Using

using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

#endregion

namespace Welletec.Polynom.Wrapper.Tickets
{
    /// <summary>
    ///  Процесс выполнения тикета.
    /// </summary>
    public static class IBusinessProcessDataProxy
    {
        #region .RunTimeInterface

        public static IRunTimeInterface RunTimeInterface()
        {
            // Lookup by fixed identifier. The literal must match the interface's identifier in the
            // runtime model.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("ccd1a3d2-e10f-e127-3ff8-80139d363499"));
        }

        #endregion
        #region .RoleTicket

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleTicket
        {
            // Indices 0 to 6 follow the interface's member order in the model. Reordering there
            // shifts every role here.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }

        #endregion
        #region .RoleDefinition

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleDefinition
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
        }

        #endregion
        #region .RoleStartEvent

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleStartEvent
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[2]; }
        }

        #endregion
        #region .RoleCurrentNode

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleCurrentNode
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[3]; }
        }

        #endregion
        #region .RoleItems

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleItems
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[4]; }
        }

        #endregion
        #region .RoleLanes

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleLanes
        {
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[5]; }
        }

        #endregion
        #region .RoleUsersSource

        /// <summary>
        /// Получение мета описания Роль 
        /// </summary>
        public static IRunTimeRole RoleUsersSource
        {
            // Index 6 is the user source role, the last member read by this proxy.
            get { return (IRunTimeRole)RunTimeInterface().AllMembers[6]; }
        }

        #endregion

    }
}

#endregion
