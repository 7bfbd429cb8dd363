using System;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Класс-оболочка, представляющая метамодельный элемент Welletec.Security::IFavoritesCatalogFromSecurityData.
    /// </summary>
    public static class IFavoritesCatalogFromSecurityDataProxy
    {
        /// <summary>
        /// Возвращает рантаймовый интерфейс.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            // The identifier is parsed on every call and not cached, so each access repeats the
            // lookup in the runtime model manager.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("8ab67e75-19b6-4497-8849-72c6fb303e05"));
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли UserOptions.
        /// </summary>
        public static IRunTimeRole RoleUserOptions
        {
            // Position 0 in AllMembers must hold the UserOptions role; if the member order
            // changes, this cast fails or returns a different member.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }
    }
}
