using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    /// 
    /// Внутренний файл.
    /// 
    public interface IInnerFile : IModelObject, IDeleteable
    {
        /// 
        /// Данные файла.
        /// 
        IInnerFileData Data { get; }

        /// 
        /// Тело файла.
        /// 
        byte[] Body { get; set; }

        /// 
        /// Размер файла.
        /// 
        int Size { get; set; }

        /// 
        /// Файлы.
        /// 
        IModelCollection<IFile> Files { get; }

    }
}
