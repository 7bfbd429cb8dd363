namespace Welletec.Polynom.Wrapper.Properties
{
    using Runtime = Engine.Runtimemodel;

    /// <summary>
    /// Объект доступа к метаинформации интерфейса IMultiCatalogData.
    /// </summary>
    public static class IMultiCatalogDataProxy
    {
        /// <summary>
        /// Объект доступа к метаинформации интерфейса IMultiCatalogData.
        /// </summary>
        public static Runtime.Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // Only the interface lookup is exposed here; the identifier must match the model's
            // IMultiCatalogData definition, and each call resolves it again.
            return Runtime.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("b69714f6-38cf-f2db-abcf-1c2a9ed98925"));
        }
    }
}
