namespace Welletec.Polynom.Wrapper.Properties
{
    using Runtime = Engine.Runtimemodel;

    /// <summary>
    /// Объект доступа к метаинформации интерфейса IClassificationItemData.
    /// </summary>
    public static class IClassificationItemDataProxy
    {
        /// <summary>
        /// Объект доступа к метаинформации интерфейса IClassificationItemData.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // Each call resolves the interface again through the factory by its fixed identifier;
            // nothing is cached here, so the result reflects whatever runtime model the factory
            // currently holds.
            return Runtime.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("1f78c8bf-c38d-4367-ab0b-85dd38c56143"));
        }

        /// <summary>
        ///     Объект доступа к метаинформации роли 'Журнал номеров приглашений'.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeRole RoleTicketsLog
        {
            get
            {
                // The role is taken by position, not by name: index 0 of AllMembers must stay this
                // role, or a wrong member is returned or the cast throws.
                return (Runtime.Interfaces.IRunTimeRole)((Runtime.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
            }
        }
    }
}
