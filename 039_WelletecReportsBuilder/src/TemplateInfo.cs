/*
 * Describes a template by id, name, type and meta-template flag, defaulting to empty values.
 */
using System;

namespace Welletec.Reports.Builder
{
    public record TemplateInfo
    {
        public Guid Id { get; set; } = Guid.Empty;
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public bool IsMetaTemplate { get; set; } = false;
    }
}
