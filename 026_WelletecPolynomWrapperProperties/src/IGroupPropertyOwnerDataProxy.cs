namespace Welletec.Polynom.Wrapper.Properties
{
    using Runtime = Engine.Runtimemodel;

    /// <summary>
    /// Объект доступа к метаинформации интерфейса IGroupPropertyOwnerData.
    /// </summary>
    public static class IGroupPropertyOwnerDataProxy
    {
        /// <summary>
        /// Объект доступа к метаинформации интерфейса IGroupPropertyOwnerData.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // Each call asks the factory afresh for the interface with this identifier; the
            // identifier must match the model's definition of IGroupPropertyOwnerData.
            return Runtime.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("39c6835c-80c8-9f28-f343-e0041b48a0ec"));
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Перечень'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleMultiCatalogNode
        {
            get
            {
                // Roles here occupy the consecutive positions 18 to 22 of AllMembers, which
                // includes inherited members; adding or reordering members before them shifts
                // every index and breaks these getters.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[18];
            }
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Мультикаталогизированные данные'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleMultiCatalogedItemData
        {
            get
            {
                // Index 19 follows the catalog node role at 18; the cast to IRunTimeRole throws if
                // that position holds a non-role member.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[19];
            }
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Владелец'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleOwnerNode
        {
            get
            {
                // Index 20 must stay the owner role; a wrong index that still lands on a role
                // returns the wrong role silently rather than failing.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[20];
            }
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Ограниченные списки'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleRestrictedLists
        {
            get
            {
                // Index 21 is read on every access, re-resolving the interface each time through
                // the factory.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[21];
            }
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Владелец группы свойств'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleRestrictedListGroupPropertyOwnerData
        {
            get
            {
                // Index 22 is the last role read here; AllMembers must hold at least 23 entries,
                // or indexing fails.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[22];
            }
        }
    }
}
