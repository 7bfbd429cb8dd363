/*
 * Wraps one measurement unit of a nature for editing and conversion. The constructor copies the
 * unit's data, folds its attribute list into the conversion fields or into attributes backed by
 * the owner's shared definitions, and then picks a conversion type from the factor. The property
 * setters keep ConversionType, FromBasicFactor, the two formulas and SelectedBasicFactor
 * consistent, and they record validation errors. ConvertValue reads the source unit and value from
 * the owning NatureVM, routes the value through the basic unit with ConvertToBasic and
 * ConvertFromBasic, and publishes the formatted ConvertedValue that the copy command puts on the
 * clipboard.
 */
using Welletec.Environment.AUI;
using Welletec.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;

namespace Welletec.Measurements.AUI
{
    /// <summary>
    /// A basic unit is the reference of its nature. It converts values unchanged, and its setters
    /// refuse a non-zero factor, non-empty formulas and any change of conversion type.
    /// </summary>
    public class UnitVM : EntityVM
    {
        #region Delegated properties

        /// <summary>
        /// Read-only view of the shared prefix table from which SelectedBasicFactor values are
        /// taken.
        /// </summary>
        public IEnumerable<Factor> BasicFactors => _BasicFactors;

        #endregion

        #region Private fields

        /// <summary>
        /// Decimal prefixes from 1e+18 down to 1e-18, shared by all instances and matched with
        /// AlmostEquals. There is no entry for 1, so a factor of 1 leaves SelectedBasicFactor null.
        /// </summary>
        private static readonly List<Factor> _BasicFactors = new List<Factor>
        {
            new Factor(Resources.Factor_Exa, 1e+18),
            new Factor(Resources.Factor_Peta, 1e+15),
            new Factor(Resources.Factor_Tera, 1e+12),
            new Factor(Resources.Factor_Giga, 1e+09),
            new Factor(Resources.Factor_Mega, 1e+06),
            new Factor(Resources.Factor_Kilo, 1000d),
            new Factor(Resources.Factor_Gecto, 100d),
            new Factor(Resources.Factor_Deca, 10d),
            new Factor(Resources.Factor_Deci, 0.1),
            new Factor(Resources.Factor_Centi, 0.01),
            new Factor(Resources.Factor_Milli, 0.001),
            new Factor(Resources.Factor_Micro, 1e-06),
            new Factor(Resources.Factor_Nano, 1e-09),
            new Factor(Resources.Factor_Pico, 1e-12),
            new Factor(Resources.Factor_Femto, 1e-15),
            new Factor(Resources.Factor_Atto, 1e-18)
        };

        /// <summary>
        /// Set to Factor or Formula by the constructor; None can only come through the setter, and
        /// the validators treat None like Factor.
        /// </summary>
        private UnitVMConversionType _ConversionType;
        private string _Designation;
        /// <summary>
        /// Number of this unit per one basic unit: ConvertFromBasic multiplies by it and
        /// ConvertToBasic divides by it. A value of zero means the unit converts by formula.
        /// </summary>
        private double _FromBasicFactor;
        /// <summary>
        /// Both formulas are stored with '.' as the decimal separator, and their properties
        /// translate to and from the current culture's separator.
        /// </summary>
        private string _FromBasicFormula;
        private Factor _SelectedBasicFactor;
        private string _ToBasicFormula;
        private Welletec.Avalonia.RelayCommand _CopyConversionResultCommand;

        #endregion

        #region Protected fields

        /// <summary>
        /// One evaluator shared by every UnitVM for the expression strings built in
        /// ConvertFromBasic and ConvertToBasic.
        /// </summary>
        protected static readonly Welletec.Calculator.Calculator Calculator = new Welletec.Calculator.Calculator();

        #endregion

        #region Constructors

        public UnitVM(Unit unit, NatureVM owner)
        {
            #region Parameters check

            // The owner is required because the attribute handling below reads
            // Nature.Owner.UnitAttributes.
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            #endregion

            // Id is stored upper-cased; UnitVMComparer uses it as the last tie-breaker.
            Id = unit.Id.ToUpper();
            Name = unit.Name;
            Description = unit.Description;
            Nature = owner;

            #region Properties initialization

            // IsBasic must be set before the attribute loop, because the factor and formula cases
            // check it.
            IsBasic = unit.IsBasic;
            _Designation = unit.Designation;
            // These values may be overwritten below when the attribute list carries
            // FromBasicFactor, FromBasicFormula or ToBasicFormula entries.
            _FromBasicFactor = unit.FromBasicFactor;
            _FromBasicFormula = unit.FromBasicFormula;
            _ToBasicFormula = unit.ToBasicFormula;

            #endregion

            #region Attributes initialization

            // Each attribute either fills one of the conversion fields or becomes an
            // EntityAttributeVM. The named attribute cases register a missing definition in the
            // owner's shared UnitAttributes, so later units of the same owner reuse that
            // definition.
            foreach (var domainAttr in unit.Attributes)
            {
                switch (domainAttr.Name)
                {
                    case "OKEICode":
                    {
                        // With a shared definition its display name is used; without one the raw
                        // attribute name is shown.
                        var attrDef = Nature.Owner.UnitAttributes.ContainsKey(domainAttr.Name) ? Nature.Owner.UnitAttributes[domainAttr.Name] : null;

                        string okeiCode;
                        if (!string.IsNullOrEmpty(domainAttr.Value))
                        {
                            // Left-pads the code with zeros to three characters: "7" becomes
                            // "007", "42" becomes "042", and "1234" is kept as is.
                            okeiCode = domainAttr.Value.Length < 3

                                        ? domainAttr.Value.Length < 2

                                            ? "00" + domainAttr.Value

                                            : "0" + domainAttr.Value

                                        : domainAttr.Value;
                        }
                        else
                        {
                            // A missing or empty code is shown as "000".
                            okeiCode = "000";
                        }

                        if (attrDef != null)
                        {
                            var attr = new EntityAttributeVM(attrDef.Name, this)
                                                        {
                                                            DisplayName = attrDef.DisplayName,
                                                            Value = okeiCode
                                                        };

                            Attributes.Add(attr);
                        }
                        else
                        {
                            var attr = new EntityAttributeVM(domainAttr.Name, this)
                                                        {
                                                            DisplayName = domainAttr.Name,
                                                            Value = okeiCode
                                                        };

                            Attributes.Add(attr);

                            // Registering the definition here lets every later unit of the same
                            // owner find it and take the first branch.
                            Nature.Owner.UnitAttributes.Add(attr.Name, new AttributeVM(attr));
                        }

                        break;
                    }
                    // These three names keep their value as given, using empty for null. Like
                    // OKEICode, they register a definition when none exists, but they get no
                    // padding.
                    case "OKEIIntDesignation":
                    case "LetterCode":
                    case "IntLetterCode":
                    {
                        AttributeVM attrDef;
                        if (!Nature.Owner.UnitAttributes.TryGetValue(domainAttr.Name, out attrDef))
                        {
                            attrDef = null;
                        }

                        string value;
                        if (!string.IsNullOrEmpty(domainAttr.Value))
                        {
                            value = domainAttr.Value;
                        }
                        else
                        {
                            value = string.Empty;
                        }

                        if (attrDef != null)
                        {
                            var attr = new EntityAttributeVM(attrDef.Name, this)
                                                        {
                                                            DisplayName = attrDef.DisplayName,
                                                            Value = value
                                                        };

                            Attributes.Add(attr);
                        }
                        else
                        {
                            var attr = new EntityAttributeVM(domainAttr.Name, this)
                                                        {
                                                            DisplayName = domainAttr.Name,
                                                            Value = value
                                                        };

                            Attributes.Add(attr);

                            Nature.Owner.UnitAttributes.Add(attr.Name, new AttributeVM(attr));
                        }

                        break;
                    }
                    case "FromBasicFactor":
                    {
                        // A basic unit never keeps a factor, whatever the attribute says.
                        if (IsBasic)
                        {
                            _FromBasicFactor = 0.0d;
                        }
                        else
                        {
                            // The attribute holds the reciprocal of the stored factor, so an
                            // attribute value of 1000 is stored as 0.001. Parsing uses the
                            // invariant culture, and an unparseable or zero value yields 0, which
                            // selects formula conversion below.
                            if (double.TryParse(domainAttr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                            {
                                _FromBasicFactor = DoubleExtensions.AlmostEquals(value, 0.0d)

                                                        ? 0.0d

                                                        : 1.0d / value;
                            }
                            else
                            {
                                _FromBasicFactor = 0.0d;
                            }
                        }

                        break;
                    }
                    case "FromBasicFormula":
                    {
                        if (IsBasic)
                        {
                            _FromBasicFormula = string.Empty;
                        }
                        else
                        {
                            // Commas are turned into dots so that the stored formula uses the
                            // invariant separator: "*1,5" is stored as "*1.5".
                            _FromBasicFormula = !string.IsNullOrEmpty(domainAttr.Value)

                                                            ? domainAttr.Value.Replace(',', '.')

                                                            : string.Empty;
                        }

                        break;
                    }
                    case "ToBasicFormula":
                    {
                        if (IsBasic)
                        {
                            _ToBasicFormula = string.Empty;
                        }
                        else
                        {
                            _ToBasicFormula = !string.IsNullOrEmpty(domainAttr.Value)

                                                            ? domainAttr.Value.Replace(',', '.')

                                                            : string.Empty;
                        }

                        break;
                    }
                    // Unlike the named cases above, which create a definition, attributes without
                    // a shared definition are dropped here.
                    default:
                    {
                        if (!Nature.Owner.UnitAttributes.TryGetValue(domainAttr.Name, out var attrDef))
                        {
                            attrDef = null;
                        }

                        string value;
                        if (!string.IsNullOrEmpty(domainAttr.Value))
                        {
                            value = domainAttr.Value;
                        }
                        else
                        {
                            value = string.Empty;
                        }

                        if (attrDef != null)
                        {
                            var attr = new EntityAttributeVM(attrDef.Name, this)
                                                        {
                                                            DisplayName = attrDef.DisplayName,
                                                            Value = value
                                                        };

                            Attributes.Add(attr);
                        }

                        break;
                    }
                }
            }

            #endregion

            // A non-zero factor means conversion by multiplication; otherwise the formulas are
            // used. None is never chosen here.
            _ConversionType = !FromBasicFactor.AlmostEquals(0.0d)

                                    ? UnitVMConversionType.Factor

                                    : UnitVMConversionType.Formula;


            // Preselects the matching prefix, or null when the factor is 0 or is not one of the
            // listed powers of ten.
            _SelectedBasicFactor = _BasicFactors.FirstOrDefault(item => item.Value.AlmostEquals(_FromBasicFactor));
        }

        /// <summary>
        /// Adds the duplicate-name check to the base rules. Because &amp;&amp; short-circuits, the
        /// uniqueness error is only recorded when the base check passes and the unit has a nature.
        /// </summary>
        protected override bool ValidateName()
        {
            return base.ValidateName()
                        && Nature != null
                        && ValidateProperty(() => !Caches.UnitsNames.Contains(Name),
                                            Resources.UnitWithSomeNameAlreadyExist, nameof(Name));
        }

        #endregion

        #region Public properties

        public UnitVMConversionType ConversionType
        {
            get => _ConversionType;
            set
            {
                // Basic units have no conversion, so any assignment throws, even one that repeats
                // the current type.
                if (IsBasic)
                {
                    throw new InvalidOperationException("Can't change conversion type on basic unit.");
                }

                // The new type is stored before the formula setters run, because their validation
                // reads _ConversionType.
                _ConversionType = value;

                ClearValidationErrors(nameof(FromBasicFactor));

                switch (value)
                {
                    case UnitVMConversionType.Factor:
                        // Writing the field directly skips the FromBasicFactor setter, so neither
                        // ValidateFromBasicFactor nor the prefix resync runs; the notifications at
                        // the end cover the factor.
                        _FromBasicFactor = 1.0d;
                        FromBasicFormula = string.Empty;
                        ToBasicFormula = string.Empty;
                        break;
                    case UnitVMConversionType.Formula:
                        _FromBasicFactor = 0.0d;
                        // The default formula pair is an offset of one: ConvertFromBasic turns 5
                        // into "5+1" = 6, and ConvertToBasic turns 6 into "6-1" = 5.
                        FromBasicFormula = "+1";
                        ToBasicFormula = "-1";
                        break;
                }

                OnPropertyChanged(nameof(ConversionType));
                OnPropertyChanged(nameof(FromBasicFactor));
                OnPropertyChanged(nameof(HasErrors));
            }
        }

        /// <summary>
        /// Formatted result of the last ConvertValue call. It is empty after a failed conversion
        /// and null before the first call.
        /// </summary>
        public string ConvertedValue { get; private set; }

        /// <summary>
        /// Created on first access and then cached; it can run only while ConvertedValue is
        /// non-empty.
        /// </summary>
        public ICommand CopyConversionResultCommand => _CopyConversionResultCommand ?? (_CopyConversionResultCommand = new Welletec.Avalonia.RelayCommand(_ => CopyTextAsync(ConvertedValue),
                                                                                                                                            _ => !string.IsNullOrEmpty(ConvertedValue))
                                                                                            {
                                                                                                GestureKey = global::Avalonia.Input.Key.None,
                                                                                                GestureModifier = global::Avalonia.Input.KeyModifiers.None
                                                                                            });

        /// <summary>
        /// Copies only under a classic desktop lifetime, using the clipboard of the main window's
        /// top level. With no window or clipboard the text is silently not copied.
        /// </summary>
        private static async Task CopyTextAsync(string text) 
        {
            if (global::Avalonia.Application.Current?.ApplicationLifetime is global::Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop &&
                desktop.MainWindow is { } window && global::Avalonia.Controls.TopLevel.GetTopLevel(window) is { } topLevel && topLevel.Clipboard is not null)
            {
                await topLevel.Clipboard.SetTextAsync(text);
            }
        }

        public string Designation
        {
            get => _Designation;
            set
            {
                // Errors are cleared first so that each assignment reports only the problems of
                // the new value.
                ClearValidationErrors(nameof(Designation));

                _Designation = value;

                // The uniqueness check runs only when the designation is non-empty, so an empty
                // value reports a single error.
                if (ValidateProperty(() => !string.IsNullOrEmpty(_Designation), Resources.DesignationNotSpecified,
                                     nameof(Designation)))
                {
                    ValidateProperty(() => !Caches.UnitsDesignations.Contains(_Designation),
                                     Resources.UnitWithSomeDesignationAlreadyExist, nameof(Designation));
                }

                OnPropertyChanged(nameof(Designation));
            }
        }

        public double FromBasicFactor
        {
            get => _FromBasicFactor;
            set
            {
                // A value within AlmostEquals of the current one is ignored, so tiny
                // floating-point differences raise no notifications.
                if (_FromBasicFactor.AlmostEquals(value))
                {
                    return;
                }

                // A basic unit accepts only 0.
                if (IsBasic && !value.AlmostEquals(0.0d))
                {
                    throw new InvalidOperationException("Basic unit FromBasicFactor must be empty.");
                }

                ClearValidationErrors(nameof(FromBasicFactor));

                _FromBasicFactor = value;

                // The factor is checked against the current type: Formula wants 0, while Factor
                // and None want a non-zero value.
                ValidateFromBasicFactor();

                OnPropertyChanged(nameof(FromBasicFactor));

                if (_SelectedBasicFactor != null && !_SelectedBasicFactor.Value.AlmostEquals(_FromBasicFactor))
                {
                    _SelectedBasicFactor = null;
                }

                // Resyncs the prefix selection with the new factor: setting 0.001 selects the
                // 0.001 entry, while 2.5 leaves the selection null.
                _SelectedBasicFactor = _BasicFactors.FirstOrDefault(item => item.Value.AlmostEquals(_FromBasicFactor));

                OnPropertyChanged(nameof(SelectedBasicFactor));
            }
        }

        public string FromBasicFormula
        {
            // Shows the stored '.' form with the current culture's separator, so "+1.5" reads
            // "+1,5" under a culture that uses commas.
            get => _FromBasicFormula.Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator,
                                             CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            set
            {
                // This check comes before the equality test, so a basic unit may still be set to
                // empty or null.
                if (IsBasic && !string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException("Basic unit FromBasicFormula must be empty.");
                }

                if (_FromBasicFormula == value)
                {
                    return;
                }

                ClearValidationErrors(nameof(FromBasicFormula));

                // Null is stored as empty, and the culture's separator is turned back into '.' so
                // that ConvertFromBasic builds invariant expressions.
                _FromBasicFormula = value ?? string.Empty;
                _FromBasicFormula = _FromBasicFormula.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator,
                                                              CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                OnPropertyChanged(nameof(FromBasicFormula));

                // A formula is required exactly when the type is Formula, and it must be empty for
                // Factor and None.
                ValidateProperty(() => (_ConversionType == UnitVMConversionType.None && string.IsNullOrEmpty(_FromBasicFormula))

                                            || (_ConversionType == UnitVMConversionType.Factor && string.IsNullOrEmpty(_FromBasicFormula))

                                            || (_ConversionType == UnitVMConversionType.Formula && !string.IsNullOrEmpty(_FromBasicFormula)),

                                    Welletec.Resources.ValueRequired, nameof(FromBasicFormula));
            }
        }

        public bool IsBasic { get; private set; }

        public NatureVM Nature { get; }

        public Factor SelectedBasicFactor
        {
            get => _SelectedBasicFactor;
            set
            {
                // Factor does not override Equals, so this compares references; the selectable
                // values are the shared table instances.
                if (Equals(_SelectedBasicFactor, value))
                {
                    return;
                }

                _SelectedBasicFactor = value;

                OnPropertyChanged(nameof(SelectedBasicFactor));

                // Pushes the chosen prefix into FromBasicFactor, whose setter then validates and
                // resyncs the selection. Setting null leaves the factor as it is.
                if (_SelectedBasicFactor != null && !_FromBasicFactor.AlmostEquals(_SelectedBasicFactor.Value))
                {
                    FromBasicFactor = _SelectedBasicFactor.Value;
                }
            }
        }

        public string ToBasicFormula
        {
            get => _ToBasicFormula.Replace(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator,
                                             CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            set
            {
                if (IsBasic && !string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException("Basic unit ToBasicFormula must be empty.");
                }

                if (_ToBasicFormula == value)
                {
                    return;
                }

                // Follows the same storage rule as FromBasicFormula: null becomes empty and the
                // current separator becomes '.'.
                _ToBasicFormula = value ?? string.Empty;
                _ToBasicFormula = _ToBasicFormula.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator,
                                                              CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
                OnPropertyChanged(nameof(ToBasicFormula));

                ValidateProperty(() => (_ConversionType == UnitVMConversionType.None && string.IsNullOrEmpty(_ToBasicFormula))

                                            || (_ConversionType == UnitVMConversionType.Factor && string.IsNullOrEmpty(_ToBasicFormula))

                                            || (_ConversionType == UnitVMConversionType.Formula && !string.IsNullOrEmpty(_ToBasicFormula)),

                                    Welletec.Resources.ValueRequired, nameof(ToBasicFormula));

                OnPropertyChanged(nameof(HasErrors));
            }
        }

        /// <summary>
        /// Finds this unit's value for a shared attribute definition by name, or null when the unit
        /// has no such attribute.
        /// </summary>
        public AttributeVM this[AttributeVM attrDef]
        {
            get { return Attributes.FirstOrDefault(item => item.Name == attrDef.Name); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns true when the unit should stay visible. A disabled filter, empty text, or a
        /// filter aimed at natures lets every unit through.
        /// </summary>
        public bool ApplyFilter(VisibilityFilterVM filter)
        {
            if (!filter.IsEnabled ||
                    string.IsNullOrEmpty(filter.Text) ||
                        filter.FilteringObject == FilteringObject.Nature)
            {
                return true;
            }

            switch (filter.FilteringMethod)
            {
                case FilteringMethod.StartsWith:
                    // Both Name and Designation are tried, ignoring case, so the text "k" keeps a
                    // unit whose designation is "km".
                    return Name.StartsWith(filter.Text, StringComparison.OrdinalIgnoreCase) ||
                                _Designation.StartsWith(filter.Text, StringComparison.OrdinalIgnoreCase);

                case FilteringMethod.Coincides:
                    return Name.Equals(filter.Text, StringComparison.OrdinalIgnoreCase) ||
                                _Designation.Equals(filter.Text, StringComparison.OrdinalIgnoreCase);

                default:
                    // Any other method is a substring test, so "met" keeps a unit named
                    // "Kilometer".
                    return Name.IndexOf(filter.Text, StringComparison.OrdinalIgnoreCase) >= 0 ||
                                _Designation.IndexOf(filter.Text, StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// Picks one of three resource templates. Basic units show name and designation, factor
        /// units add the factor, and formula units add both formulas in their displayed culture
        /// form.
        /// </summary>
        public override string ToString()
        {
            if (IsBasic)
            {
                return string.Format(Resources.BasicUnitShortTemplate, Name, Designation);
            }

            if (_ConversionType == UnitVMConversionType.Factor)
            {
                return string.Format(Resources.UnitShortTemplateFactor, Name, Designation, FromBasicFactor);
            }

            return string.Format(Resources.UnitShortTemplateFormulas, Name, Designation,
                                                                      FromBasicFormula, ToBasicFormula);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Builds an invariant-culture expression string and evaluates it, returning the value in
        /// this unit.
        /// </summary>
        internal double ConvertFromBasic(double value)
        {
            if (IsBasic)
            {
                return value;
            }

            string expression;
            if (ConversionType == UnitVMConversionType.Factor)
            {
                // With a value of 2500 and a factor of 0.001, the expression is "2500*0.001",
                // which gives 2.5.
                expression = value.ToString(CultureInfo.InvariantCulture)

                                    + "*"

                                    + _FromBasicFactor.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // A formula without "Param" is appended to the value, so 5 and "+1" give "5+1".
                if (!_FromBasicFormula.Contains("Param"))
                {
                    expression = value.ToString(CultureInfo.InvariantCulture)

                                        + _FromBasicFormula;
                }
                else
                {
                    // Every "Param" occurrence is replaced by the value, so "Param*2+3" with 5
                    // gives "5*2+3".
                    expression = _FromBasicFormula.Replace("Param", value.ToString(CultureInfo.InvariantCulture));
                }
            }

            // Exceptions from the evaluator are not caught here; ConvertValue catches them.
            return (double)Calculator.Evaluate(expression);
        }

        /// <summary>
        /// Inverse of ConvertFromBasic. It divides by the factor (2.5 / 0.001 = 2500) or applies
        /// ToBasicFormula with the same "Param" rule.
        /// </summary>
        internal double ConvertToBasic(double value)
        {
            if (this.IsBasic)
            {
                return value;
            }

            string expression;
            if (ConversionType == UnitVMConversionType.Factor)
            {
                expression = value.ToString(CultureInfo.InvariantCulture)

                                    + "/"

                                    + _FromBasicFactor.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                if (!_ToBasicFormula.Contains("Param"))
                {
                    expression = value.ToString(CultureInfo.InvariantCulture)

                                        + _ToBasicFormula;
                }
                else
                {
                    expression = _ToBasicFormula.Replace("Param", value.ToString(CultureInfo.InvariantCulture));
                }
            }

            return (double)Calculator.Evaluate(expression);
        }

        /// <summary>
        /// Converts Nature.ValueForConvert from Nature.UnitForConvert into this unit. For example,
        /// with factors 0.001 for the source and 100 for this unit, 2 goes to basic as 2 / 0.001 =
        /// 2000, and then from basic as 2000 * 100 = 200000.
        /// </summary>
        internal void ConvertValue()
        {
            try
            {
                double value;

                // From the basic unit one step is enough, and the basic unit itself just copies
                // the value.
                if (Nature.UnitForConvert == Nature.BasicUnit)
                {
                    value = IsBasic ? Nature.ValueForConvert : ConvertFromBasic(Nature.ValueForConvert);
                }
                else if (Nature.UnitForConvert == this)
                {
                    value = Nature.ValueForConvert;
                }
                else
                {
                    // Otherwise the value goes through the basic unit: from the source to basic,
                    // then from basic to this unit unless this unit is the basic one.
                    value = Nature.UnitForConvert.ConvertToBasic(Nature.ValueForConvert);

                    if (!IsBasic)
                    {
                        value = ConvertFromBasic(value);
                    }
                }

                // The value is formatted with CurrentUICulture, the same culture that
                // UnitVMComparer uses to parse it back when sorting by value.
                ConvertedValue = Environment.Configuration.FormatValue(value,  CultureInfo.CurrentUICulture);
            }
            catch (Exception)
            {
                // Any failure blanks the result, which also disables the copy command.
                ConvertedValue = string.Empty;
            }

            // Raised on both success and failure.
            OnPropertyChanged(nameof(ConvertedValue));
        }

        private void ValidateFromBasicFactor()
        {
            ValidateProperty(() => (_ConversionType == UnitVMConversionType.None && !_FromBasicFactor.AlmostEquals(0.0d))

                                        || (_ConversionType == UnitVMConversionType.Factor && !_FromBasicFactor.AlmostEquals(0.0d))

                                        || (_ConversionType == UnitVMConversionType.Formula && _FromBasicFactor.AlmostEquals(0.0d)),

                                    Welletec.Resources.ValueRequired, nameof(FromBasicFactor));
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Immutable name and value pair for one decimal prefix; equality is by reference.
        /// </summary>
        public class Factor
        {
            #region Constructors

            public Factor(String name, Double value)
            {
                this.Name = name;
                this.Value = value;
            }

            #endregion

            #region Public properties

            public String Name { get; }

            public Double Value { get; }

            #endregion
        }
        #endregion
    }
}
