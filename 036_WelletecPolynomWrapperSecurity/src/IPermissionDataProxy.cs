using System;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
    /// <summary>
    /// Класс-оболочка, представляющая метамодельный элемент Welletec.Security::IPermissionData.
    /// </summary>
    public static class IPermissionDataProxy
    {
        /// <summary>
        /// Возвращает рантаймовый интерфейс.
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            // Every accessor below calls this, so each property read parses the identifier and
            // looks the interface up again.
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("93a63beb-50f1-dbca-7967-ab396dca918d"));
        }
        
        /// <summary>
        /// Обращение к рантаймовому атрибуту Code.
        /// Кэш. код.
        /// </summary>
        public static IRunTimeAttribute AttributeCode
        {
            // Positions 0 to 3 are not exposed here; the indices below assume Code stays at
            // position 4 in AllMembers.
            get {return (IRunTimeAttribute)RunTimeInterface().AllMembers[4]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовому атрибуту Code_H1.
        /// Хеш 1
        /// </summary>
        public static IRunTimeAttribute AttributeCode_H1
        {
            // Code_H1 is expected directly after Code, at position 5.
            get {return (IRunTimeAttribute)RunTimeInterface().AllMembers[5]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовому атрибуту Code_H2.
        /// Хеш 2
        /// </summary>
        public static IRunTimeAttribute AttributeCode_H2
        {
            // Code_H2 is expected at position 6; reordering the attributes on the interface breaks
            // these fixed indices.
            get {return (IRunTimeAttribute)RunTimeInterface().AllMembers[6]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовому атрибуту DefaultValue.
        /// </summary>
        public static IRunTimeAttribute AttributeDefaultValue
        {
            // DefaultValue is the last attribute, at position 7, before the roles begin.
            get {return (IRunTimeAttribute)RunTimeInterface().AllMembers[7]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли Roles.
        /// </summary>
        public static IRunTimeRole RoleRoles
        {
            // From position 8 the members are roles, so this cast to IRunTimeRole relies on
            // attributes ending at position 7.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[8]; }
        }
        
        /// <summary>
        /// Обращение к рантаймовой роли PermissionRole.
        /// serialize
        /// </summary>
        public static IRunTimeRole RolePermissionRole
        {
            // PermissionRole is expected at position 9; an interface with fewer members makes this
            // index throw.
            get {return (IRunTimeRole)RunTimeInterface().AllMembers[9]; }
        }
    }
}
