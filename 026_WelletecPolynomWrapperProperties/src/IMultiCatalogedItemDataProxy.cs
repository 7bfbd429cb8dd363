namespace Welletec.Polynom.Wrapper.Properties
{
    using Runtime = Engine.Runtimemodel;

    /// <summary>
    /// Объект доступа к метаинформации интерфейса IMultiCatalogedItemData.
    /// </summary>
    public static class IMultiCatalogedItemDataProxy
    {
        /// <summary>
        /// Объект доступа к метаинформации интерфейса IMultiCatalogedItemData.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // Each access looks the interface up again by this identifier; the proxy keeps no
            // state between calls.
            return Runtime.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("2813ca37-a9bf-4ee6-5ae9-ac839b0960c9"));
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Каталогизируемый элемент'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleMultiCatalogedElement
        {
            get
            {
                // Positions 7 and 8 of AllMembers must remain these two roles; any change to the
                // member order ahead of them shifts both indices.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[7];
            }
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Вершина каталога'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleMultiCatalogNode
        {
            get
            {
                // The cast to IRunTimeRole throws if index 8 holds a member that is not a role.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[8];
            }
        }
    }
}
