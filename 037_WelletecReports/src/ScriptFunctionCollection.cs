/*
 * Holds the script functions of one owner element and ties the collection's lifetime to that
 * owner. Functions loaded from models are added without touching the owner's state, while
 * functions added or removed later mark the owner Changed. Both constructors subscribe to the
 * owner's StateChanged, and when the owner reaches Destroyed the collection handles its
 * CollectionChanged subscribers and then empties itself.
 */
using Welletec.Collections;

namespace Welletec.Reports;

/// <summary>
/// Список функций.
/// </summary>
public class ScriptFunctionCollection : ProtectedObservableCollection<ScriptFunction>
{
    private readonly StatefulElement _Owner;

    internal ScriptFunctionCollection(StatefulElement owner)
    {
        if (owner == null)
            throw new ArgumentNullException(nameof(owner));

        _Owner = owner;
        // StatefulElement drops all StateChanged handlers right after announcing Destroyed, so
        // this subscription fires once for destruction and is then released.
        _Owner.StateChanged += OnOwnerStateChanged;
    }

    internal ScriptFunctionCollection(IEnumerable<DataModels.ScriptFunction> members, StatefulElement owner)
    {
        if (members == null)
            throw new ArgumentNullException(nameof(members));

        if (owner == null)
            throw new ArgumentNullException(nameof(owner));

        _Owner = owner;
        _Owner.StateChanged += OnOwnerStateChanged;
        foreach (var member in members)
        {
            // base.Add bypasses this class's internal Add, so loading does not mark the owner
            // Changed; each function gets the owner, not the collection, as its Owner.
            base.Add(new ScriptFunction(member, _Owner));
        }
    }

    /// <summary>
    /// Получение функции по идентификатору.
    /// </summary>
    public ScriptFunction this[Guid id]
    {
        get
        {
            if (id == Guid.Empty)
                return null;

            return this.FirstOrDefault(item => item.Id == id);
        }
    }

    /// <summary>
    /// Получение функции по имени.
    /// </summary>
    public ScriptFunction this[string name]
    {
        get
        {
            if (string.IsNullOrEmpty(name))
                return null;

            // The match here is exact and case-sensitive, unlike Contains, so this["fill"] returns
            // null when only "Fill" exists, even though Add("fill") would be refused.
            return this.FirstOrDefault(item => item.Name == name);
        }
    }

    /// <summary>
    /// Добавление новой функции с указанным именем.
    /// </summary>
    /// <param name="name">Имя добавляемой функции.</param>
    /// <returns>Добавленная функция.</returns>
    public ScriptFunction Add(string name)
    {
        // An empty name is also reported as ArgumentNullException.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentNullException(nameof(name));

        if (_Owner.State == StatefulElementState.Destroyed)
            throw new ElementDestroyedException();

        // The duplicate check ignores case under the invariant culture and runs before the
        // function object is built.
        if (Contains(name))
            throw new InvalidNameException(string.Format(Resources.FunctionWithNameAlreadyExists, name));

        var function = new ScriptFunction(name, _Owner);
        function.ValidateFunctionName(name);
        // The new function, still in the New state, goes through the internal overload, which
        // marks the owner Changed.
        Add(function);
        return function;
    }

    /// <summary>
    /// Function namesake check.
    /// </summary>
    /// <param name="name">Проверяемое имя.</param>
    /// <returns>Результат проверки.</returns>
    public bool Contains(string name)
    {
        return this.Any(item => string.Compare(item.Name, name, StringComparison.InvariantCultureIgnoreCase) == 0);
    }

    public bool Remove(ScriptFunction item)
    {
        if (item == null)
            return false;

        if (_Owner.State == StatefulElementState.Destroyed)
            throw new ElementDestroyedException();

        if (item.IsSystem)
            throw new ElementIsSystemException();

        var result = base.Remove(item);
        _Owner.SetState(StatefulElementState.Changed);
        return result;
    }

    internal void Add(ScriptFunction item)
    {
        if (item == null)
            throw new ArgumentNullException(nameof(item));

        // The owner is marked Changed before the item is inserted.
        _Owner.SetState(StatefulElementState.Changed);
        base.Add(item);
    }

    private void OnOwnerStateChanged(object sender, EventArgs eventArgs)
    {
        if (_Owner.State == StatefulElementState.Destroyed)
        {
            // This runs before Clear(), so its effect on the collection's CollectionChanged
            // subscribers is in place before the collection empties.
            Globals.ClearEventInvocations(this, nameof(CollectionChanged));
            Clear();
        }
    }
}
