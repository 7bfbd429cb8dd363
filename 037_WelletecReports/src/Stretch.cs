/*
 * How content is scaled into its box: None, Fill, Uniform or UniformToFill, each labeled with a
 * localized display name.
 */
using System.ComponentModel;

namespace Welletec.Reports;

public enum Stretch
{
    [DisplayName(typeof(Resources), nameof(Resources.StretchValue_None))]
    None = 0,
    [DisplayName(typeof(Resources), nameof(Resources.StretchValue_Fill))]
    Fill = 1,
    [DisplayName(typeof(Resources), nameof(Resources.StretchValue_Uniform))]
    Uniform = 2,
    [DisplayName(typeof(Resources), nameof(Resources.StretchValue_UniformToFill))]
    UniformToFill = 3
}
