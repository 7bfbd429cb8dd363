namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.Statistic
{
    /// <summary>
    /// Типы статистических свойств, связанных с групповым удалением документов.
    /// </summary>
    public enum DocumentGroupDeleteStatisticItem : uint
    {
        /// <summary>
        /// Группы документов, которые будут удалены.
        /// </summary>
        GroupsWillBeDeleted = 0x00,

        /// <summary>
        /// Документы, которые будут удалены.
        /// </summary>
        DocumentsWillBeDeleted = 0x01,

        /// <summary>
        /// Файлы, которые будут удалены.
        /// </summary>
        FilesWillBeDeleted = 0x02
    }
}
