/*
 * Represents a table of similar-character pairs, with a UseTable flag and the pairs held as a
 * managed collection. Pairs are added and deleted by server calls through ProxyClient rather than
 * through the collection. Only UseTable passes through the SetValue and GetValue index mapping.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

internal sealed class SimilarCharactersTable : ApiObject, ISimilarCharactersTable
{
    private bool _useTable;
    private ManagedApiCollection? _similarCharactersItems;

    public SimilarCharactersTable(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public bool UseTable
    {
        get => RequestData(Meta.SimilarCharactersTable.UseTable, ref _useTable);
        set => SendData(Meta.SimilarCharactersTable.UseTable, ref _useTable, value);
    }

    public IApiReadOnlyCollection<ISimilarCharacters> SimilarCharactersItems => EnsureManagedCollection<ISimilarCharacters>(Meta.SimilarCharactersTable.SimilarCharactersItems, ref _similarCharactersItems)!;

    public void AddSimilarCharacters(char source, char similar)
    {
        // Returns nothing, so a caller that needs the new pair must read SimilarCharactersItems
        // afterwards.
        ProxyClient.Execute<ISimilarCharactersTable>(this, Meta.SimilarCharactersTable.AddSimilarCharactersBySourceAndSimilar, [source, similar]);
    }

    public void DeleteSimilarCharacters(char source)
    {
        // Only the source symbol is sent, so a pair is identified by its source character alone.
        ProxyClient.Execute<ISimilarCharactersTable>(this, Meta.SimilarCharactersTable.DeleteSimilarCharactersBySource, [source]);
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.SimilarCharactersTable.UseTable.Match(index))
        {
            // Unboxing to bool throws if value is null or holds any other boxed type.
            _useTable = (bool)value;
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

        if (Meta.SimilarCharactersTable.UseTable.Match(index))
        {
            value = _useTable;
        }
        else
        {
            return false;
        }

        return true;
    }
}
