/*
 * An image placed in a content container: layout settings live in an ImageParameters object, while
 * the picture is a file copy kept in a FilesManager and found by _FileId. Content and FilePath
 * read through that manager on each access. Public constructors use the shared
 * FilesManager.Instance, and internal ones take a manager from the caller. Setters raise change
 * notifications through SetField.
 */
using System;
using System.IO;

namespace Welletec.Reports
{
    /// <summary>
    /// Поддерживаемый для добавления на страницу растровый образ.
    /// </summary>
    public class Image : ObservableObject
    {
        private readonly ImageParameters _Parameters;
        private readonly FilesManager _FilesManager;
        private string _FileName;
        /// <summary>
        /// Key into _FilesManager; Guid.Empty until a file is loaded.
        /// </summary>
        private Guid _FileId;

        public Image()
        {
            Container = null;
            _Parameters = new ImageParameters();
            _FileName = string.Empty;
            // Constructors that take a manager replace this shared one afterwards.
            _FilesManager = FilesManager.Instance;
        }

        public Image(IContentContainer container) : this() 
        {
            Container = container ?? throw new ArgumentNullException(nameof(container));
        }

        /// <summary>
        /// this(container) runs first, so a null container throws before filesManager is checked.
        /// </summary>
        internal Image(IContentContainer container, FilesManager filesManager) 
            : this(container) 
        {
            _FilesManager = filesManager ?? throw new ArgumentNullException(nameof(filesManager));
        }

        /// <summary>
        /// The data's FileId must exist in filesManager; otherwise Content is empty and FilePath is
        /// an empty string.
        /// </summary>
        internal Image(DataModels.Image data, IContentContainer container, FilesManager filesManager) 
            : this(container) 
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            _FilesManager = filesManager ?? throw new ArgumentNullException(nameof(filesManager));

            _Parameters = new ImageParameters(data.Parameters);
            _FileName = data.FileName;
            _FileId = data.FileId;
        }

        /// <summary>
        /// Контейнер, содержащий изображение.
        /// </summary>
        public IContentContainer Container { get; }

        /// <summary>
        /// Контент изображения.
        /// </summary>
        public byte[] Content => _FilesManager.GetContent(_FileId);

        /// <summary>
        /// Имя файла.
        /// </summary>
        public string FileName
        {
            get => _FileName;
            // Only LoadFromFile and Clear change the name.
            private set => SetField(ref _FileName, value, nameof(FileName));
        }

        /// <summary>
        /// Горизонтальное выравнивание изображения в ячейке.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get => _Parameters.HorizontalAlignment;
            // The value is stored in _Parameters, so the setter delegate writes it there, and the
            // notification is raised on this Image.
            set => SetField(v => _Parameters.HorizontalAlignment = v,
                            _Parameters.HorizontalAlignment,
                            value,
                            nameof(HorizontalAlignment));
        }

        /// <summary>
        /// Отступы относительно краёв ячейки.
        /// </summary>
        public Thickness Margin
        {
            get => _Parameters.Margin;
            set => SetField(v => _Parameters.Margin = v,
                            _Parameters.Margin,
                            value,
                            nameof(Margin));
        }

        /// <summary>
        /// Возвращает признак пустого значения объекта класса Image.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(_FileName) || _FileId == Guid.Empty;

        /// <summary>
        /// Режим увеличения изображения до размеров ячейки.
        /// </summary>
        public Stretch Stretch
        {
            get => _Parameters.Stretch;
            set => SetField(v => _Parameters.Stretch = v,
                            _Parameters.Stretch,
                            value,
                            nameof(Stretch));
        }

        /// <summary>
        /// Вертикальное выравнивание изображения в ячейке.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get => _Parameters.VerticalAlignment;
            set => SetField(v => _Parameters.VerticalAlignment = v,
                            _Parameters.VerticalAlignment,
                            value,
                            nameof(VerticalAlignment));
        }
        
        /// <summary>
        /// An empty string when no file is stored.
        /// </summary>
        internal string FilePath => _FilesManager.GetFilePath(_FileId);

        /// <summary>
        /// Копирует данные в указанный объект Image.
        /// </summary>
        /// <param name="other">Объект Image, в который выполняется копирование.</param>
        public void CopyTo(Image other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Parameters are copied even when this image is empty; in that case other keeps its
            // current file.
            _Parameters.CopyTo(other._Parameters);

            if (IsEmpty)
            {
                return;
            }

            // The stored file is copied into other's manager under a new id, so the two images
            // never share one copy.
            var path = _FilesManager.GetFilePath(_FileId);
            other._FileId = other._FilesManager.Add(path);
            other._FileName = _FileName;
        }

        public void SetParameters(ImageParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            // Values are copied into the own instance, so later changes to the caller's object
            // have no effect here.
            parameters.CopyTo(_Parameters);

            // One notification with an empty property name stands for all parameter changes.
            OnPropertyChanged(propertyName: string.Empty);
        }

        public ImageParameters GetParameters()
        {
            // Callers get a copy; changing it does not change the image.
            var result = new ImageParameters();
            _Parameters.CopyTo(result);
            return result;
        }

        /// <summary>
        /// Устанавливает изображению параметры из указанного файла.
        /// </summary>
        /// <param name="path">Путь к файлу изображения.</param>
        public void LoadFromFile(string path)
        {
            // The new id replaces the old one, and the previous copy stays in the manager. If Add
            // throws, the id and name keep their old values.
            _FileId = _FilesManager.Add(path);
            FileName = Path.GetFileName(path);
        }

        public void Clear()
        {
            // Clearing the name first makes IsEmpty true; _FileId keeps its value, and Remove
            // returns false if the copy is already gone.
            FileName = string.Empty;
            _FilesManager.Remove(_FileId);
        }

        /// <summary>
        /// The image as encoded raster bytes at the given pixel size (a KOMPAS drawing through its converter).
        /// </summary>
        internal byte[] GetRasterImage(Size targetSize) =>
            ExternalFilesViewHelper.IsKompasFile(Path.GetExtension(_FileName))
                ? ExternalFilesViewHelper.Instance.GetKompasBitmap(FilePath, targetSize, 300)
                : ExternalFilesViewHelper.Instance.GetExternalFileBitmap(FilePath, targetSize);

        /// <summary>
        /// Only the id and name are saved; the bytes stay in the FilesManager.
        /// </summary>
        internal DataModels.Image ToDataModel() =>
            new()
            {
                FileName = _FileName,
                FileId = _FileId,
                Parameters = _Parameters.ToDataModel()
            };

        /// <summary>
        /// A change of Content or FileName also raises IsEmpty, which depends on both. An empty
        /// property name does not match either one, so it raises no extra IsEmpty notification.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = "")
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(Content) || 
                propertyName == nameof(FileName))
            {
                base.OnPropertyChanged(nameof(IsEmpty));
            }
        }
    }
}
