/*
 * Orders UnitVM instances for sorting in either direction by a chosen key: the basic flag, name,
 * designation, description, converted value, or one attribute, with natures as the default. Ties
 * on most keys fall back to SimpleCompare, which orders by name and then Id. Descending results
 * are mostly the ascending ones negated, but null units, empty descriptions and empty attributes
 * go last in both orders.
 */
using Welletec.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Measurements.AUI
{
	internal class UnitVMComparer : IComparer<UnitVM> {
		#region Constructors

		/// <summary>
		/// Starts ascending with no attribute name, so ByAttribute sorts by name until
		/// AttributeName is set.
		/// </summary>
		public UnitVMComparer(UnitVMComparisionType type) {
			ComparisionType = type;
			AttributeName = string.Empty;
			SortOrder = SortOrder.Ascending;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Name of the attribute used by ByAttribute; other comparison types ignore it.
		/// </summary>
		public string AttributeName { get; set; }
		public UnitVMComparisionType ComparisionType { get; set; }
		public SortOrder SortOrder { get; set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Null units sort after non-null ones.
		/// </summary>
		public int Compare(UnitVM? x, UnitVM? y) {
			if (x == null && y == null) return 0;
			if (x != null && y == null) return -1;
			if (x == null && y != null) return 1;

			switch (SortOrder) {
				#region Ascending

				case SortOrder.Ascending:
					switch (ComparisionType) {
						case UnitVMComparisionType.ByIsBasic: {
								// Basic units come first; the rest are ordered by name and Id.
								if (x.IsBasic && !y.IsBasic) return -1;
								if (!x.IsBasic && y.IsBasic) return 1;

								return SimpleCompare(x, y);
							}

						case UnitVMComparisionType.ByName: {
								return SimpleCompare(x, y);
							}

						case UnitVMComparisionType.ByDesignation: {
								// Designations are compared ignoring case in the invariant
								// culture, and equal ones fall back to name and Id.
								var result = string.Compare(x.Designation, y.Designation,

								StringComparison.InvariantCultureIgnoreCase);

								if (result == 0) {
									return SimpleCompare(x, y);
								} else {
									return result;
								}
							}

						case UnitVMComparisionType.ByDescription: {
								if (string.IsNullOrEmpty(x.Description) && string.IsNullOrEmpty(y.Description)) {
									return SimpleCompare(x, y);
								} else {
									// Units without a description sort after those with one, and
									// the descending branch keeps this rule.
									if (string.IsNullOrEmpty(x.Description)) return 1;
									if (string.IsNullOrEmpty(y.Description)) return -1;

									var result = string.Compare(x.Description, y.Description,

									StringComparison.InvariantCultureIgnoreCase);

									if (result == 0) {
										return SimpleCompare(x, y);
									} else {
										return result;
									}
								}
							}

						case UnitVMComparisionType.ByValue: {
								// ConvertedValue is parsed with CurrentUICulture, the culture
								// ConvertValue formats it with.
								if (!double.TryParse(x.ConvertedValue, System.Globalization.NumberStyles.Float,

									System.Globalization.CultureInfo.CurrentUICulture, out var xValue)) {

									// Unparseable values, such as the empty string left by a
									// failed conversion, sort before parseable ones here and after
									// them in the descending branch.
									return double.TryParse(y.ConvertedValue, System.Globalization.NumberStyles.Float,
										System.Globalization.CultureInfo.CurrentUICulture, out _) ? -1 : SimpleCompare(x, y);
								}

								if (!double.TryParse(y.ConvertedValue, System.Globalization.NumberStyles.Float,

									System.Globalization.CultureInfo.CurrentUICulture, out var yValue)) {

									return 1;
								}

								// Values within AlmostEquals count as equal and are then ordered
								// by name and Id.
								if (xValue.AlmostEquals(yValue)) {
									return SimpleCompare(x, y);
								} else if (xValue < yValue) {
									return -1;
								} else {
									return 1;
								}
							}

						case UnitVMComparisionType.ByAttribute: {
								if (string.IsNullOrEmpty(AttributeName)) {
									// Without an attribute name this compares names ignoring case
									// only, with no Id tie-breaker.
									return string.Compare(x.Name, y.Name, StringComparison.InvariantCultureIgnoreCase);
								} else {
									var xAttr = x.Attributes.FirstOrDefault(item => item.Name == AttributeName);
									var yAttr = y.Attributes.FirstOrDefault(item => item.Name == AttributeName);

									// A missing attribute and an empty value are treated alike,
									// and such units go last in both orders.
									if ((xAttr is null ||
											string.IsNullOrEmpty(xAttr.Value)) &&

											(yAttr is null ||
											string.IsNullOrEmpty(yAttr.Value))) {

										return SimpleCompare(x, y);
									} else {
										if (xAttr is null ||
															string.IsNullOrEmpty(xAttr.Value)) return 1;

										if (yAttr is null ||
															string.IsNullOrEmpty(yAttr.Value)) return -1;

										var result = string.Compare(xAttr.Value, yAttr.Value, StringComparison.InvariantCultureIgnoreCase);

										if (result == 0) {
											return SimpleCompare(x, y);
										} else {
											return result;
										}
									}
								}
							}
						default: {
							// Units of different natures are ordered by NatureVMComparer, and
							// units within one nature by name and Id.
							if (x.Nature != y.Nature) {
								return new NatureVMComparer().Compare(x.Nature, y.Nature);
							}

							return SimpleCompare(x, y);
						}
					}

				#endregion

				#region Descending

				// Any SortOrder other than Ascending is handled here as descending.
				default:
					switch (ComparisionType) {
						case UnitVMComparisionType.ByIsBasic: {
								if (x.IsBasic && !y.IsBasic) return 1;
								if (!x.IsBasic && y.IsBasic) return -1;

								return -SimpleCompare(x, y);
							}

						case UnitVMComparisionType.ByName: {
								return -SimpleCompare(x, y);
							}

						case UnitVMComparisionType.ByDesignation: {
								var result = string.Compare(x.Designation, y.Designation,

								StringComparison.InvariantCultureIgnoreCase);

								if (result == 0) {
									return -SimpleCompare(x, y);
								} else {
									return -result;
								}
							}

						case UnitVMComparisionType.ByDescription: {
								if (string.IsNullOrEmpty(x.Description) && string.IsNullOrEmpty(y.Description)) {
									return -SimpleCompare(x, y);
								} else {
									if (string.IsNullOrEmpty(x.Description)) return 1;
									if (string.IsNullOrEmpty(y.Description)) return -1;

									var result = string.Compare(x.Description, y.Description,

									StringComparison.InvariantCultureIgnoreCase);

									if (result == 0) {
										return -SimpleCompare(x, y);
									} else {
										return -result;
									}
								}
							}

						case UnitVMComparisionType.ByValue: {
								if (!double.TryParse(x.ConvertedValue, System.Globalization.NumberStyles.Float,

									System.Globalization.CultureInfo.CurrentUICulture, out var xValue)) {

									return double.TryParse(y.ConvertedValue, System.Globalization.NumberStyles.Float,
										System.Globalization.CultureInfo.CurrentUICulture, out _) ? 1 : -SimpleCompare(x, y);
								}

								if (!double.TryParse(y.ConvertedValue, System.Globalization.NumberStyles.Float,

									System.Globalization.CultureInfo.CurrentUICulture, out var yValue)) {

									return -1;
								}

								if (xValue.AlmostEquals(yValue)) {
									return -SimpleCompare(x, y);
								} else if (xValue < yValue) {
									return 1;
								} else {
									return -1;
								}
							}

						case UnitVMComparisionType.ByAttribute: {
								if (string.IsNullOrEmpty(AttributeName)) {
									return -SimpleCompare(x, y);
								} else {
									var xAttr = x.Attributes.FirstOrDefault(item => item.Name == AttributeName);
									var yAttr = y.Attributes.FirstOrDefault(item => item.Name == AttributeName);

									if ((xAttr is null ||
											string.IsNullOrEmpty(xAttr.Value)) &&

											(yAttr is null ||
											string.IsNullOrEmpty(yAttr.Value))) {

										return -SimpleCompare(x, y);
									} else {
										if (xAttr is null ||
															string.IsNullOrEmpty(xAttr.Value)) return 1;

										if (yAttr is null ||
															string.IsNullOrEmpty(yAttr.Value)) return -1;

										var result = string.Compare(xAttr.Value, yAttr.Value, StringComparison.InvariantCultureIgnoreCase);

										if (result == 0) {
											return -SimpleCompare(x, y);
										} else {
											return -result;
										}
									}
								}
							}
						default: {
							if (x.Nature != y.Nature) {
								return -new NatureVMComparer().Compare(x.Nature, y.Nature);
							}

							return -SimpleCompare(x, y);
						}
					}
					#endregion
			}
		}

		/// <summary>
		/// Compares names culture-sensitively and case-sensitively, then uses Id, so two units with
		/// the same name still get a fixed order.
		/// </summary>
		private static int SimpleCompare(UnitVM x, UnitVM y) {
			var result = string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
			return result == 0 ? string.Compare(x.Id, y.Id, StringComparison.InvariantCulture) : result;
		}

		#endregion
	}
}
