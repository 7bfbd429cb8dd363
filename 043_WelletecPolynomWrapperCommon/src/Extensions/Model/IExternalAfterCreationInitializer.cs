namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Внешний инициализатор после создания объекта.
    /// </summary>
    public interface IExternalAfterCreationInitializer
    {
        /// <summary>
        /// Инициализировать созданный объект.
        /// </summary>
        void Initialize(IModelObject createdModelObject);
    }
}
