using System;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Класс-оболочка, представляющая метамодельный элемент Welletec.Security::IPermissionRole.
    /// </summary>
    public static class IPermissionRoleProxy
    {
        /// <summary>
        /// Возвращает рантаймовый интерфейс.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            // Each property read looks the interface up again by this identifier; callers reading
            // both roles in a loop pay for two lookups.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("8ce2ee0e-f787-9923-e855-5ab10dd47696"));
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли Permissions.
        /// ВСЕГДА Permissions
        /// </summary>
        public static IRunTimeRole RolePermissions
        {
            // Permissions must stay at position 0 of AllMembers; the cast throws if an attribute
            // is placed there instead.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[0]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли Roles.
        /// serialize
        /// </summary>
        public static IRunTimeRole RoleRoles
        {
            // Roles is read by position 1, so it depends on the same member order as Permissions.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
        }
    }
}
