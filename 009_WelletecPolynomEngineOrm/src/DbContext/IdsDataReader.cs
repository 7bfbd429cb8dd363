using Welletec.Polynom.Engine.Common.Identificable;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// Reads object identifiers as rows of a virtual table: the first column takes ObjectId, the second
/// (when the table has one) TypeId. Bulk copy reads it into that table.
/// </summary>
public class IdsDataReader : BulkCopyReader
{
    private IReadOnlyList<CoreObjectIdentifier> _data = [];
    private int _position = -1;

    public IdsDataReader(ITable table)
        : base(table)
    {
    }

    public override int Count => _data.Count;

    public override void SetData(object data) => SetData((IReadOnlyCollection<CoreObjectIdentifier>)data);

    public void SetData(IReadOnlyCollection<CoreObjectIdentifier> identifiers)
    {
        _data = identifiers as IReadOnlyList<CoreObjectIdentifier> ?? [.. identifiers];
        _position = -1;
        IsClosed = false;
    }

    public override bool Read()
    {
        if (++_position >= _data.Count)
            return false;
        var id = _data[_position];
        CurrentRecord[0] = id.ObjectId;
        if (CurrentRecord.Length > 1)
            CurrentRecord[1] = id.TypeId;
        return true;
    }

    public override void Close()
    {
        IsClosed = true;
        _position = -1;
    }
}
