/*
 * Holds the criteria that UnitVM.ApplyFilter checks: whether filtering is on, what it targets, how
 * text is matched, and the text itself. The defaults of enabled, Any, Contains and empty text let
 * every unit through until text is entered.
 */
namespace Welletec.Measurements.AUI
{
    public class VisibilityFilterVM : ObservableObject
    {
        #region Private fields

        private FilteringMethod _FilteringMethod;
        private FilteringObject _FilteringObject;
        private bool _IsEnabled;
        private string _Text;

        #endregion

        #region Constructors

        public VisibilityFilterVM()
        {
            // IsEnabled is set through its property, while the other defaults are written straight
            // to their fields.
            IsEnabled = true;
            _FilteringObject = FilteringObject.Any;
            _FilteringMethod = FilteringMethod.Contains;
            _Text = string.Empty;
        }

        #endregion

        #region Public properties

        public FilteringMethod FilteringMethod
        {
            get => _FilteringMethod;
            set => SetField(ref _FilteringMethod, value, nameof(FilteringMethod));
        }

        public FilteringObject FilteringObject
        {
            get => _FilteringObject;
            set => SetField(ref _FilteringObject, value, nameof(FilteringObject));
        }

        public bool IsEnabled
        {
            get => _IsEnabled;
            set => SetField(ref _IsEnabled, value, nameof(IsEnabled));
        }

        public string Text
        {
            get => _Text;
            set => SetField(ref _Text, value, nameof(Text));
        }

        #endregion
    }
}
