/*
 * Byte flags for pending work on a property: evaluation and write-access evaluation, which can be
 * set together.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

[Flags]
public enum PropertyState : byte
{
    None = 0B00000000,
    NeedEvaluate = 0B00000001,
    NeedEvaluateWriteAccess = 0B00000010,
}
