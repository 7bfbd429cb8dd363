/*
 * One bit per snapshot field that can differ, so one result can mark several fields. For example,
 * 0x05 marks DisplayName and PropValue.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Этот код - генерированный.")]
[Flags]
public enum PropertyValueDifference
{
    None = 0x00,
    DisplayName = 0x01,
    PropertyDefinition = 0x02,
    PropValue = 0x04,
    MeasureUnit = 0x08,
    WriteAccess = 0x10,
}
