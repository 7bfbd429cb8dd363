using System;
using Welletec.Reports.DataModels;

namespace Welletec.Reports.DataModelsV7;

/// <summary>
/// Links a callout to a point on another element and to a note element.
/// </summary>
internal class AnnotationParams
{
    /// <summary>
    /// Ид элемента, к которому нужно привязать выноску
    /// </summary>
    public Guid LinkedElementId { get; set; } = default!;

    /// <summary>
    /// Точка линии, к которой привязывается выноска
    /// </summary>
    public Point LinkedElementPoint { get; set; } = default!;

    /// <summary>
    /// Ид элемента примечания
    /// </summary>
    public Guid NoteId { get; set; } = default!;
}
