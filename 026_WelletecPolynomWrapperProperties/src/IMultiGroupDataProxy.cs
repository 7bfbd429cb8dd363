namespace Welletec.Polynom.Wrapper.Properties
{
    using Runtime = Engine.Runtimemodel;

    /// <summary>
    /// Объект доступа к метаинформации интерфейса IMultiGroupData.
    /// </summary>
    public static class IMultiGroupDataProxy
    {
        /// <summary>
        /// Объект доступа к метаинформации интерфейса IMultiGroupData.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // The interface is looked up anew by its identifier on every access to
            // RunTimeInterface or to any role getter below.
            return Runtime.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("ded74218-e269-76a8-0c27-f4cd95dc8d77"));
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Групповой каталогизированный элемент'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleMultiCatalogedElement
        {
            get
            {
                // Roles sit at consecutive positions 27 to 29 in AllMembers; members declared or
                // inherited earlier determine these numbers, so reordering them breaks all three
                // getters.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[27];
            }
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Групповые мультикаталогизированные данные'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleMultiCatalogedItemData
        {
            get
            {
                // Index 28 must remain this role; if it lands on another role, the wrong one is
                // returned without any error.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[28];
            }
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Дочерние элементы'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleChildElements
        {
            get
            {
                // AllMembers must hold at least 30 entries for index 29 to exist.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[29];
            }
        }
    }
}
