using System;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Класс-оболочка, представляющая метамодельный элемент Welletec.Security::IAbleToBeRecentData.
    /// </summary>
    public static class IAbleToBeRecentDataProxy
    {
        // Model member names, for rules set by member name.
        public const string UserOptionsRTEName = "UserOptions";

        /// <summary>
        /// Возвращает рантаймовый интерфейс.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            // The identifier is parsed on every call, and both role accessors below go through it.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("cc8882aa-55d6-419c-9c39-6d7c51d9ae9f"));
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли UserOptions.
        /// ВСЕГДА UserOptions
        /// </summary>
        public static IRunTimeRole RoleUserOptions
        {
            // UserOptions is expected at position 0; IFavoritesCatalogFromSecurityDataProxy and
            // IUserRecentProxy use the same position for their UserOptions role.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли UserRecent.
        /// ВСЕГДА UserRecents
        /// </summary>
        public static IRunTimeRole RoleUserRecent
        {
            // UserRecent is expected at position 1; adding a member ahead of it shifts this index.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
        }
    }
}
