using System;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Класс-оболочка, представляющая метамодельный элемент Welletec.Security::IUserRecent.
    /// </summary>
    public static class IUserRecentProxy
    {
        /// <summary>
        /// Возвращает рантаймовый интерфейс.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            // Both role accessors repeat this lookup, so the identifier is parsed once per
            // property read.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("cfa11db5-d02f-857f-9c20-e11b1a933299"));
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли UserOptions.
        /// ВСЕГДА UserOptions
        /// </summary>
        public static IRunTimeRole RoleUserOptions
        {
            // UserOptions must stay at position 0 of AllMembers for this cast to yield the
            // intended role.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли Recent.
        /// ВСЕГДА Recents
        /// </summary>
        public static IRunTimeRole RoleRecent
        {
            // Recent is read by position 1 and depends on UserOptions remaining first.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
        }
    }
}
