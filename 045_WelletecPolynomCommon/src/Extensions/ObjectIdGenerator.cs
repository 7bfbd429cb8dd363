using System.Collections.Generic;

namespace Welletec.Polynom.Common.Extensions;

/// <summary>
///     Генератор уникальных идентификаторов объектов
/// </summary>
public class ObjectIdGenerator : IObjectIdGenerator
{
    /// <summary>
    /// Last issued id per key. The first id for a key is 1.
    /// </summary>
    private readonly Dictionary<int, int> _objectIds = new();
    private readonly Dictionary<string, short> _typeIds = new();
    private short _registeredClassesCounter;

    /// <summary>
    ///     Генерирует id для объекта - идентификатор уникален для пары TypeId и Id объекта
    /// </summary>
    /// <param name="key"> ключ </param>
    /// <returns> id для объекта </returns>
    public int GetNextObjectId(int key)
    {
        int nextObjectId;
        // The increment and store must happen together under the lock, or two callers could get
        // the same id.
        lock (_objectIds)
        {
            _objectIds.TryGetValue(key, out var objId);
            objId++;
            _objectIds[key] = nextObjectId = objId;
        }

        return nextObjectId;
    }

    /// <summary>
    ///     Возвращает id для типа объекта
    /// </summary>
    /// <returns> типа объекта </returns>
    public short EnsureTypeId(string className)
    {
        // Type ids count down from -1 in order of first registration: -1, -2, and so on.
        short typeId;
        lock (_typeIds)
        {
            if (!_typeIds.TryGetValue(className, out typeId))
                _typeIds[className] = typeId = --_registeredClassesCounter;
        }
        return typeId;
    }

    public SimpleIdentifier GenerateObjectId(string className)
    {
        var typeId = EnsureTypeId(className);
        // Object ids are numbered separately per type id, so only the pair (TypeId, Id) is unique.
        return new SimpleIdentifier(typeId, GetNextObjectId(typeId));
    }
}
