namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation
{
    /// <summary>
    /// Объекты, которые могут содержать свойство Name как свойство для записи
    /// Имя не доступно для записи всем объектам!
    /// </summary>
    public interface IAbleToHaveChangeableName : IAbleToHaveName
    {
        /// <summary>
        /// Hides the read-only Name so it can be written. A caller that holds the base interface
        /// still sees only get.
        /// </summary>
        new string Name { get; set; }//Нужно, чтобы Name можно было записывать
    }
}
