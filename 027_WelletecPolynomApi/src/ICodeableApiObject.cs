namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Объект, который имеет составное имя, образованное из последовательности кодов объекта и его родителей
    /// </summary>
    public interface ICodeableApiObject : IApiObject
    {
        /// <summary>
        /// Код объекта
        /// </summary>
        string Code { get; set; }
    }
}
