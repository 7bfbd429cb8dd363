namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Каталог документов
    /// </summary>
    public interface IDocumentCatalog : IMultiCatalog, IBaseCatalog, ICatalogWithSecurity, IPropertyOwnerScope, IFormulaAppointer, IConceptAppointer, IDocumentGroupOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        new string Name { get => ((IAbleToHaveName)this).Name; set => throw new NotSupportedException(); }
        /// <summary>
        /// Создает группу документов, которая будет принадлежать текущему каталогу (не в примонтированном пространстве имен)
        /// </summary>
        /// <param name="name">Имя группы</param>
        /// <param name="isEntry">Является ли точкой входа (только для чтения)</param>
        /// <param name="iconCode">Код иконки (только для чтения)</param>
        /// <param name="id">Идентификатор группы</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Группа документов</returns>
        /// <exception cref="WelletecPolynomException">
        /// <para>При указании типа размещения <see cref="ObjectStorageType.Transient"/>, когда текущий каталог существует в базе:</para>
        /// <para>- передан идентификатор с типом версии, отличным от <see cref="ObjectVersion.Temp2"/>;</para>
        /// <para>- тип версии идентификатора не <see cref="ObjectVersion.Temp2"/> и установлен флаг <see langword="ReadOnly"/></para>
        /// </exception>
        IDocumentGroup CreateDocumentGroup(string name, bool? isEntry = null, int? iconCode = null, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);
    }
}
