namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation
{
    /// <summary>
    /// Все объекты, которые содержат свойство Description
    /// </summary>
    public interface IAbleToHaveDescription : IModelObject
    {
        /// <summary>
        /// Описание объекта
        /// </summary>
        string Description { get; set; }
    }
}
