using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Команда перемещения элемента среди элементов одного владельца
/// </summary>
/// <typeparam name="T">Тип перемещаемого элемента</typeparam>
internal class MoveElementCommand<T>
    : CollectionCommand
{
    /// <summary>
    /// Коллекция, хранящая перемещаемый элемент и куда его следует вернуть в случае отмены действия
    /// </summary>
    private readonly PureCollection<T> _collection;
    /// <summary>
    /// Индекс, по которому необходимо разместить элемент после перемещения
    /// </summary>
    private readonly int _dstIndex;
    
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="collection">Коллекция, хранящая перемещаемый элемент и куда его следует вернуть в случае отмены действия</param>
    /// <param name="srcIndex">Индекс, по которому в данный момент находится элемент и куда его следует вернуть при отмене действия</param>
    /// <param name="dstIndex">Индекс, по которому необходимо разместить элемент после перемещения</param>
    public MoveElementCommand(IPureCollection<T> collection, int srcIndex, int dstIndex)
        : base(collection.Model, srcIndex)
    {
        // The cast requires the concrete PureCollection type, which provides MoveItem.
        _collection = (PureCollection<T>)collection;
        _dstIndex = dstIndex;
    }

    /// <summary>
    /// Повтор действия
    /// </summary>
    public override void Redo()
    {
        _collection.MoveItem(Index, _dstIndex);
        base.Redo();
    }

    /// <summary>
    /// Отмена действия
    /// </summary>
    public override void Undo()
    {
        // Undo is valid only if the item is still at the destination index, so no other change may
        // have shifted it.
        _collection.MoveItem(_dstIndex, Index);
        base.Undo();
    }
}
