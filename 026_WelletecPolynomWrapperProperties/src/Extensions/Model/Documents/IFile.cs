using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    /// 
    /// Файл свойства документа.
    /// 
    public interface IFile : IPropertyOwner, IPropertyValueOwner, ILocateableApiObject, ISecuritableElement,
        IDeleteableWithPreparing, IAbleToHaveChangeableName, IObjectWithCalculatableRight, IAbleToHaveDescription,
        IDeleteable
    {
        /// 
        /// Данные файла.
        /// 
        IFileData Data { get; }

        /// 
        /// Тело файла.
        /// 
        byte[] Body { get; set; }

        /// 
        /// Дата создания файла как объекта.
        /// 
        DateTime CreationDate { get; set; }

        /// 
        /// Дата изменения файла как объекта.
        /// 
        DateTime ModificationDate { get; set; }

        /// 
        /// Размер файла.
        /// 
        int Size { get; }

        /// 
        /// Владелец файлов.
        /// 
        IFilesOwner FilesOwner { get; set; }

        /// 
        /// Внутренний файл.
        /// 
        IInnerFile InnerFile
        {
            // May be unset. Per IsEmpty's remarks, a missing inner file counts as an empty file.
            // IInnerFile has its own Files collection, so one inner file can be referenced by
            // several files.
            get;
            set;
        }

        /// 
        /// Пустой ли файл.
        /// 
        /// 
        /// Внутренний файл не определён или внутренний файл пуст.
        /// 
        bool IsEmpty { get; }

        /// 
        /// Немедленное удаление файла с сохранением его в БД.
        /// 
        void DirectDelete();
    }
}
