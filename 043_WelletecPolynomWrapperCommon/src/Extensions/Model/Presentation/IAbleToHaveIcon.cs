namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation
{
    /// <summary>
    /// Любой объект, с возможностью добавление иконки
    /// </summary>
    public interface IAbleToHaveIcon : IModelObject
    {
        /// <summary>
        /// Данные иконки
        /// </summary>
        IAbleToHaveIconData Data { get; }
        /// <summary>
        /// Код иконки. -1 -> стандартная иконка
        /// </summary>
        int IconCode { get; set; }
    }
}
