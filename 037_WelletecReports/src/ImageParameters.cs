/*
 * Holds an image's alignment, margin and stretch settings and raises a change notification for
 * each setter that goes through SetField. CopyTo and ToDataModel move the four values to another
 * instance or to the saved data model, and the internal constructor reads them back.
 */
namespace Welletec.Reports
{
    /// <summary>
    /// Параметры изображения.
    /// </summary>
    public class ImageParameters : ObservableObject
    {
        private HorizontalAlignment _HorizontalAlignment;
        private Thickness _Margin;
        private Stretch _Stretch;
        private VerticalAlignment _VerticalAlignment;

        /// <summary>
        /// The default is centered both ways with Uniform stretch; Margin keeps its type's default
        /// value.
        /// </summary>
        public ImageParameters()
        {
            _VerticalAlignment = VerticalAlignment.Center;
            _HorizontalAlignment = HorizontalAlignment.Center;
            _Stretch = Stretch.Uniform;
        }

        /// <summary>
        /// A null data throws NullReferenceException on the first member read.
        /// </summary>
        internal ImageParameters(DataModels.ImageParameters data)
        {
            _Margin = data.Margin;
            _VerticalAlignment = data.VerticalAlignment;
            _HorizontalAlignment = data.HorizontalAlignment;
            _Stretch = data.Stretch;
        }

        /// <summary>
        /// Горизонтальное выравнивание изображения в ячейке.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get => _HorizontalAlignment;
            set => SetField(ref _HorizontalAlignment, value, nameof(HorizontalAlignment));
        }

        /// <summary>
        /// Отступы относительно краёв ячейки.
        /// </summary>
        public Thickness Margin
        {
            get => _Margin;
            set => SetField(ref _Margin, value, nameof(Margin));
        }

        /// <summary>
        /// Режим увеличения изображения до размеров ячейки.
        /// </summary>
        public Stretch Stretch
        {
            get => _Stretch;
            set => SetField(ref _Stretch, value, nameof(Stretch));
        }

        /// <summary>
        /// Вертикальное выравнивание изображения в ячейке.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get => _VerticalAlignment;
            set => SetField(ref _VerticalAlignment, value, nameof(VerticalAlignment));
        }

        /// <summary>
        /// Fields are written directly, which skips the per-property notifications; instead one
        /// notification named "CopyTo" is raised on other. A null other throws
        /// NullReferenceException.
        /// </summary>
        public void CopyTo(ImageParameters other)
        {
            other._HorizontalAlignment = _HorizontalAlignment;
            other._VerticalAlignment = _VerticalAlignment;
            other._Margin = _Margin;
            other._Stretch = _Stretch;

            other.OnPropertyChanged(nameof(CopyTo));
        }

        /// <summary>
        /// All four values are copied into a new data model.
        /// </summary>
        internal DataModels.ImageParameters ToDataModel() =>
            new()
            {
                HorizontalAlignment = _HorizontalAlignment,
                VerticalAlignment = _VerticalAlignment,
                Margin = _Margin,
                Stretch = _Stretch
            };
    }
}
