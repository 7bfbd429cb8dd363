namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Электронный документ
    /// </summary>
    public interface IDocument : IGroupPropertyOwner, IPropertyValueOwner, IAbleToHaveId, IBaseGroupMember, IDeleteableApiObject, ILocateableApiObject, ISerialNumberOwner, IApplicableApiObject, IAbleToHaveUniqueId, IAbleToBeFavorite, IFilesOwner, IAbleToBeRecent
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        bool IsInFavorites { get => throw new NotSupportedException(); }
        string UniqueId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        /// <summary>
        /// Обозначение
        /// </summary>
        string Designation { get; set; }

        /// <summary>
        /// Дата создания
        /// </summary>
        System.DateTime CreationDate { get; set; }

        /// <summary>
        /// Коллекция элементов, к которым относится документ
        /// </summary>
        IApiReadOnlyCollection<IElement> Elements { get; }

        /// <summary>
        /// Документы-владельцы
        /// </summary>
		IApiReadOnlyCollection<IDocumentOwner> DocumentOwners { get; }

        /// <summary>
        /// Группа документов, которой принадлежит документ
        /// </summary>
        /// <exception cref="WelletecPolynomException">
        /// При изменении попытка установить другой владельце группы, который более не владеет данной группой
        /// </exception>
        new IDocumentGroup OwnerGroup { get; [System.Obsolete("Became obsolete in version 24")] set; }

        /// <summary>
        /// Создать копию документа в указанной группе
        /// </summary>
        /// <param name="destinationGroup">Группа, в которую будет создана копия</param>
        /// <param name="nameOfTheCopy">Имя копии или <see langword="null"/>, если имя останется прежним</param>
        /// <param name="options">Указывает, что будет скопировано в дополнение к критическим полям</param>
        /// <returns>Копия документа</returns>
        IDocument CopyTo(IDocumentGroup destinationGroup, string nameOfTheCopy, ClassificationItemCopyingOptions options = ClassificationItemCopyingOptions.None);

        /// <summary>
        /// Установить владельца документа
        /// </summary>
		/// <param name="documentOwner">Новый владелец документа</param>
        void LinkDocumentOwner(IDocumentOwner documentOwner);

        /// <summary>
        /// Убрать владельца документа
        /// </summary>
        /// <param name="documentOwner">Владелец, которого надо убрать</param>
        /// <returns><see langword="True"/> - Владелец убран, <see langword="False"/> - иначе</returns>
        bool UnlinkDocumentOwner(IDocumentOwner documentOwner);

        /// <summary>
        /// Перенести документ в указанную группу
        /// </summary>
        /// <param name="destinationGroup">Группа, в которую переносится документ</param>
        new void MoveTo(IDocumentGroup destinationGroup);

        /// <summary>
        /// Проверить возможность переноса документа в указанную группу
        /// </summary>
        /// <param name="destinationGroup">Группа, в которую требуется проверить возможность переноса документа</param>
        /// <exception cref="WelletecPolynomException">Тип владельца указанной группы не совпадает с типом владельца данной группы классификации</exception>
        new bool CanMoveTo(IDocumentGroup destinationGroup);
    }
}
