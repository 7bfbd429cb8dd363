/*
 * Stores one pair of characters, a source symbol and a similar symbol. Each is read through
 * RequestData and written through SendData using the same backing field. SetValue and GetValue map
 * the two meta indexes to those fields in both directions, and each defers to the base class
 * first.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

internal sealed class SimilarCharacters : ApiObject, ISimilarCharacters
{
    private char _sourceSymbol;
    private char _similarSymbol;

    public SimilarCharacters(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public char SourceSymbol
    {
        get => RequestData(Meta.SimilarCharacters.SourceSymbol, ref _sourceSymbol);
        set => SendData(Meta.SimilarCharacters.SourceSymbol, ref _sourceSymbol, value);
    }

    public char SimilarSymbol
    {
        get => RequestData(Meta.SimilarCharacters.SimilarSymbol, ref _similarSymbol);
        set => SendData(Meta.SimilarCharacters.SimilarSymbol, ref _similarSymbol, value);
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.SimilarCharacters.SourceSymbol.Match(index))
        {
            // The unboxing cast needs a boxed char exactly, so a boxed int or a null value throws
            // instead of being converted.
            _sourceSymbol = (char)value;
        }
        else if (Meta.SimilarCharacters.SimilarSymbol.Match(index))
        {
            _similarSymbol = (char)value;
        }
        else
        {
            return false;
        }

        return true;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.SimilarCharacters.SourceSymbol.Match(index))
        {
            value = _sourceSymbol;
        }
        else if (Meta.SimilarCharacters.SimilarSymbol.Match(index))
        {
            value = _similarSymbol;
        }
        else
        {
            // False reports that the index belongs to neither this class nor its base, and value
            // stays as the base call left it.
            return false;
        }

        return true;
    }
}
