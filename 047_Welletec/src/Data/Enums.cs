/*
 * Declares the enums used across the data layer: comparison operators, cell edges, object and
 * repository states, and serialization formats. Only Edge and SerializationFormat are COM-visible
 * with fixed Guids. Both appear as parameters of the COM interfaces in this namespace.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Welletec.Data
{
    /// <summary>
    /// Each member carries a display name from Resources and, through StringValue, a text token,
    /// such as "!=" for NotEquals or "NOT LIKE" for NotContains.
    /// </summary>
    public enum ComparisonMethod
    {
        [DisplayName(typeof(Resources), nameof(Resources.Equal), "Равно")]
        [StringValue("=")]
        Equals,

        [DisplayName(typeof(Resources), nameof(Resources.NotEqual), "Не равно")]
        [StringValue("!=")]
        NotEquals,

        [DisplayName(typeof(Resources), nameof(Resources.Larger), "Больше")]
        [StringValue(">")]
        Greater,

        [DisplayName(typeof(Resources), nameof(Resources.LargerOrEqual), "Больше или равно")]
        [StringValue(">=")]
        GreaterOrEquals,

        [DisplayName(typeof(Resources), nameof(Resources.Less), "Меньше")]
        [StringValue("<")]
        Less,

        [DisplayName(typeof(Resources), nameof(Resources.LessOrEqual), "Меньше или равно")]
        [StringValue("<=")]
        LessOrEquals,

        [DisplayName(typeof(Resources), nameof(Resources.Contains), "Содержит")]
        [StringValue("LIKE")]
        Contains,

        [DisplayName(typeof(Resources), nameof(Resources.NotContains), "Не содержит")]
        [StringValue("NOT LIKE")]
        NotContains,

        [DisplayName(typeof(Resources), nameof(Resources.Intersect), "Пересекается")]
        [StringValue("INTERSECT")]
        Intersect,

        [DisplayName(typeof(Resources), nameof(Resources.NotIntersect), "Не пересекается")]
        [StringValue("NOT INTERSECT")]
        NotIntersect,
    }

    [ComVisible(true)]
    [Guid("06C15640-ACA4-4C14-AAD1-8317359AA142")]
    public enum Edge
    {
        /// <summary>
        /// Values start at 1, so default(Edge), which is 0, matches no named edge.
        /// </summary>
        Left = 1,
        Top = 2,
        Right = 3,
        Bottom = 4,
    }

    public enum ObjectState
    {
        New,
        Normal,
        Changed,
        Removed,
        Disconnected,
    }

    public enum RepositoryStatus
    {
        Normal,
        NotExists,
        Unsupported,
        UpdateRequired,
    }

    /// <summary>
    /// COM clients pass these as integers (Binary 0, Xml 1, JSON 2), so reordering the members
    /// changes what existing callers ask for.
    /// </summary>
    [ComVisible(true)]
    [Guid("AC08BD8A-813B-4140-82D1-C356C7034528")]
    public enum SerializationFormat
    {
        Binary,
        Xml,
        JSON,
    }
}
