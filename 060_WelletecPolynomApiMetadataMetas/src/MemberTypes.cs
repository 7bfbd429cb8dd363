using System;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    /// <summary>
    /// Bit flags, so a single value can combine a member kind with modifiers such as Derived or
    /// Default. Test membership with HasFlag or a bitwise AND, not with equality.
    /// </summary>
    [Flags]
    public enum MemberTypes
    {
        /// <summary>
        /// The four member kinds each take their own bit (1, 2, 4, 8), so kinds and modifiers can
        /// be combined without overlapping.
        /// </summary>
        Attribute = 1,
        Role = 2,
        Collection = 4,
        Operation = 8,

        /// <summary>
        /// Аттрибут или роль является производным.
        /// </summary>
        Derived = 16,

        /// <summary>
        /// Реализация аттрибута или роли по умолчанию.
        /// </summary>
        Default = 32,

        /// <summary>
        /// Неопределенный (неизвестный) метод доступа к интерфейсу.
        /// </summary>
        Undefined = 0x40,

        /// <summary>
        /// The named combinations are exact sums of their bits. DerivedAttribute = 1 | 16 = 17, and
        /// DerivedDefaultAttribute = 1 | 16 | 32 = 49.
        /// </summary>
        DerivedAttribute = Attribute | Derived,
        DerivedDefaultAttribute = Attribute | Derived | Default,
        /// <summary>
        /// RoleDefault = 2 | 32 = 34. A Role combined with Derived has no named member, but the
        /// value 18 is still valid.
        /// </summary>
        RoleDefault = Role | Default
    }
}
