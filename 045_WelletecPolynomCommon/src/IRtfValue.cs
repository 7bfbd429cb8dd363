/*
 * A value that carries RTF text in Value and a plain-text form in PlainText.
 */
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Common
{
    public interface IRtfValue : IAbstractValue
    {
        string Value { get; }
        string PlainText { get; }

    }
}
