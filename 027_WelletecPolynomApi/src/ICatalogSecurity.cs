namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Средства разграничения доступа к объектам каталога
    /// </summary>
    public interface ICatalogSecurity : IStructureSecurity
    {
        /// <summary>
        /// Убрать права субъекта доступа на эту структуру, находящуюся в другом справочнике
        /// </summary>
        /// <param name="subject">Субъект доступа</param>
        /// <returns>Асинхронная операция убирания прав</returns>
        IAsyncOperation RemoveRightAsync(ISecurityAccessSubject subject);

        /// <summary>
        /// Добавить права для субъекта доступа на операции со структурой
        /// </summary>
        /// <param name="subject">Субъект доступа</param>
        /// <returns>Право на операции со структурой классификации</returns>
        IAsyncOperation<IStructureRight> AddRightAsync(ISecurityAccessSubject subject);
    }
}
