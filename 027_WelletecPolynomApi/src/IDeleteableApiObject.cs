namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Удаляемый объект
    /// </summary>
    public interface IDeleteableApiObject : IApiObject
    {
        /// <summary>
        /// Удалить объект
        /// </summary>
        void Delete();
    }
}
