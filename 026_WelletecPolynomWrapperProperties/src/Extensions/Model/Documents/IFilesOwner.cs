using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    /// 
    /// Владелец файлов.
    /// 
    public interface IFilesOwner : IPropertyOwner, IPropertyValueOwner
    {
        /// 
        /// Данные владельца файлов.
        /// 
        IFilesOwnerData Data { get; }

        /// 
        /// Файл.
        /// 
        IModelCollection<IFile> Files { get; }

        /// 
        /// Добавить файл.
        /// 
        /// Тело файла.
        /// Наименование файла.
        /// Новый идентификатор в формате Guid. 
        /// Добавленный файл.
        IFile AddFile(byte[] body, string name, Guid id);

        /// 
        /// Удалить файл.
        /// 
        /// Удаляемый файл.
        void DeleteFile(IFile file);
    }
}
