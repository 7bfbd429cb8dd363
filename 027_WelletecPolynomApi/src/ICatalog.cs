namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Каталог
    /// </summary>
    public interface ICatalog : IMultiCatalog, IBaseCatalog, ICatalogWithSecurity, IFormulaAppointer, IConceptAppointer, IPropertyOwnerScope, IGroupOwner, IDeleteableApiObject, IAbleToHaveRtfDescription
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        new string Name { get => ((IAbleToHaveName)this).Name; set => throw new NotSupportedException(); }
        string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        int IconCode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        /// <summary>
        /// Создает группу классификации, которая будет принадлежать текущему каталогу (не в примонтированном пространстве имен)
        /// </summary>
        /// <param name="name">Имя группы</param>
        /// <param name="isEntry">Является ли точкой входа (только для чтения)</param>
        /// <param name="iconCode">Код иконки (только для чтения)</param>
        /// <param name="id">Идентификатор группы</param>
        /// <param name="storageType">Тип размещения на сервере</param>
        /// <returns>Группа классификации</returns>
        /// <exception cref="WelletecPolynomException">
        /// <para>При указании типа размещения <see cref="ObjectStorageType.Transient"/>, когда текущий каталог существует в базе:</para>
        /// <para>- передан идентификатор с типом версии, отличным от <see cref="ObjectVersion.Temp2"/>;</para>
        /// <para>- тип версии идентификатора не <see cref="ObjectVersion.Temp2"/> и установлен флаг <see langword="ReadOnly"/>.</para>
        /// </exception>
        IGroup CreateGroup(string name, bool? isEntry = null, int? iconCode = null, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);

        /// <summary>
        /// Создать копию каталога в указанном справочнике
        /// </summary>
        /// <param name="destinationReference">Справочник, в котором будет создана копия</param>
        /// <param name="nameOfTheCopy">Имя копии</param>
        /// <param name="options">Указывает, что будет скопировано в дополнение к критическим полям</param>
        /// <returns>Копия каталога</returns>
        ICatalog CopyTo(IReference destinationReference, string nameOfTheCopy, ClassificationCopyingOptions options);
    }
}
