using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

/// <summary>
/// Помощник для организации ленивой загрузки объектов репозитория прав доступа
/// </summary>
internal class FetchFlagHelper
{
    /// <summary>
    /// Guards both subject maps; the class and object sets use their own locks instead.
    /// </summary>
    private readonly object _lock = new ();
    private readonly Dictionary<CoreObjectIdentifier, HashSet<int>> _bySubjectClass = new ();
    private readonly Dictionary<CoreObjectIdentifier, Dictionary<int, HashSet<CoreObjectIdentifier>>> _bySubjectObject = new ();
    private readonly HashSet<int> _byClass = new ();
    private readonly HashSet<CoreObjectIdentifier> _byObject = new ();

    /// <summary>
    /// Признак того, что данные загружены
    /// </summary>
    public bool HasFetched { get; private set; }

    /// <summary>
    /// Устанавливает признак того, что данные загружены
    /// </summary>
    public void SetFetch()
    {
        HasFetched = true;
    }
    
    /// <summary>
    /// Проверяет, загружается ли информация для классов объектов, для которых указан субъект
    /// </summary>
    /// <param name="subjectId">Идентификатор субъекта</param>
    /// <param name="classId">Идентификатор типа</param>
    /// <returns>Признак загрузки</returns>
    public bool IsFetching(CoreObjectIdentifier subjectId, int classId)
    {
        lock (_lock)
        {
            // Checking also creates an empty set for an unseen subject, so an IsFetching call adds
            // an entry.
            if (!_bySubjectClass.TryGetValue(subjectId, out var classes))
            {
                classes = new HashSet<int>();
                _bySubjectClass.Add(subjectId, classes);
            }

            return classes.Contains(classId);
        }
    }

    /// <summary>
    /// Устанавливает что загружается информация для классов объектов, для которых указан субъект
    /// </summary>
    /// <param name="subjectId">Идентификатор субъекта</param>
    /// <param name="classId">Идентификатор типа</param>
    public void SetFetching(CoreObjectIdentifier subjectId, int classId)
    {
        lock (_lock)
        {
            if (!_bySubjectClass.TryGetValue(subjectId, out var classes))
            {
                classes = new HashSet<int>();
                _bySubjectClass.Add(subjectId, classes);
            }

            classes.Add(classId);
        }
    }
    
    /// <summary>
    /// Проверяет, загружается ли информация о правах для объекта для указанного субъекта
    /// </summary>
    /// <param name="subjectId">Идентификатор субъекта</param>
    /// <param name="objectId">Идентификатор объекта</param>
    /// <returns>Признак загрузки</returns>
    public bool IsFetching(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        lock (_lock)
        {
            // Pure check, with no entries created; the object's TypeId selects the inner set.
            return _bySubjectObject.TryGetValue(subjectId, out var classes)
                   && classes.TryGetValue(objectId.TypeId, out var objects)
                   && objects.Contains(objectId);
        }
    }

    /// <summary>
    /// Устанавливает что загружается информация для объекта для указанного субъекта
    /// </summary>
    /// <param name="subjectId">Идентификатор субъекта</param>
    /// <param name="classId">Идентификатор класса объекта</param>
    /// <param name="objectId">Идентификатор объекта</param>
    public void SetFetching(CoreObjectIdentifier subjectId, int classId, CoreObjectIdentifier objectId)
    {
        lock (_lock)
        {
            if (!_bySubjectObject.TryGetValue(subjectId, out var classes))
            {
                classes = new Dictionary<int, HashSet<CoreObjectIdentifier>>();
                _bySubjectObject.Add(subjectId, classes);
            }

            if (!classes.TryGetValue(classId, out var objects))
            {
                objects = new HashSet<CoreObjectIdentifier>();
                classes.Add(classId, objects);
            }

            objects.Add(objectId);
        }
    }

    /// <summary>
    /// Устанавливает что загружается информация для объекта для указанного субъекта
    /// </summary>
    /// <param name="subjectId">Идентификатор субъекта</param>
    /// <param name="objectId">Идентификатор объекта</param>
    public void SetFetching(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        // Files the object under its own TypeId, which IsFetching(subject, object) looks up the
        // same way.
        SetFetching(subjectId, objectId.TypeId, objectId);
    }

    /// <summary>
    /// Проверяет, загружается ли информация о правах для объектов класса.
    /// </summary>
    /// <param name="classId">Идентификатор класса объекта</param>
    /// <returns>Признак загрузки</returns>
    public bool IsFetching(int classId)
    {
        // Locks the set itself; the per-class and per-object checks do not share _lock.
        lock (_byClass)
        {
            return _byClass.Contains(classId);
        }
    }

    /// <summary>
    /// Устанавливает что загружается информация для объектов класса
    /// </summary>
    /// <param name="classId">Идентификатор класса объекта</param>
    public void SetFetching(int classId)
    {
        lock (_byClass)
        {
            _byClass.Add(classId);
        }
    }

    /// <summary>
    /// Проверяет, загружается ли информация о правах для объекта.
    /// </summary>
    /// <param name="objectId">Идентификатор объекта</param>
    /// <returns>Признак загрузки</returns>
    public bool IsFetching(CoreObjectIdentifier objectId)
    {
        lock (_byObject)
        {
            return _byObject.Contains(objectId);
        }
    }

    /// <summary>
    /// Устанавливает что загружается информация для объекта
    /// </summary>
    /// <param name="objectId">Идентификатор объекта</param>
    public void SetFetching(CoreObjectIdentifier objectId)
    {
        lock (_byObject)
        {
            _byObject.Add(objectId);
        }
    }
}
