using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ItemsSources;

public abstract class CustomItemsSource
{
    protected readonly List<IModelObject> _items = new();
    protected object _context;
    private ItemsChanged _itemsChanged;

    protected CustomItemsSource(object context)
    {
        _context = context;
    }

    /// <summary>
    /// Callers get a read-only view of the live list, so later changes in subclasses show through
    /// it.
    /// </summary>
    public IList<IModelObject> Items => _items.AsReadOnly();
    
    internal ItemsChanged ItemsChanged
    {
        get => _itemsChanged;
        set
        {
            // Null is ignored, so once set the handler cannot be removed through this setter.
            if (value == null)
            {
                return;
            }

            _itemsChanged = value;
        }
    }

    /// <summary>
    ///     Добавление значения
    /// </summary>
    /// <param name="item"></param>
    public virtual void Add(IModelObject item)
    {
    }

    /// <summary>
    ///     Добавление набора значений
    /// </summary>
    /// <param name="items"></param>
    public virtual void AddRange(IEnumerable<IModelObject> items)
    {
    }

    /// <summary>
    ///     Присвоение значения.
    /// </summary>
    /// <param name="items"></param>
    public virtual void Assign(IEnumerable<IModelObject> items)
    {
    }

    /// <summary>
    ///     Удаление значения
    /// </summary>
    /// <param name="item"></param>
    public virtual void RemoveRange(IModelObject item)
    {
    }

    /// <summary>
    ///     Удаление набора значений
    /// </summary>
    /// <param name="items"></param>
    public virtual void RemoveRange(IEnumerable<IModelObject> items)
    {
    }

    /// <summary>
    ///     Очистка значений.
    /// </summary>
    public virtual void Clear()
    {
    }

    internal void DoItemsChanged()
    {
        ItemsChanged?.Invoke();
    }
}
