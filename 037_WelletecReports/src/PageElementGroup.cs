/*
 * Keeps a chosen list of elements that all sit on one page so they can be measured and moved
 * together. Add and Insert check that an element belongs to the group's page. A subscription to
 * that page's element collection drops members that leave the page. Bounds is the union of the
 * members' rectangles, widened to at least DesiredSize. One MoveTo overload shifts every member by
 * a drag offset, and the other transfers all members to another page and moves the subscription
 * with them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Welletec.Reports
{
  /// <summary>
  /// Набор взаимосвязанных элементов на одной странице
  /// </summary>
  public class PageElementGroup: IList<PageElement>
  {
    /// <summary>
    /// Members in insertion order; duplicates are not rejected.
    /// </summary>
    private readonly List<PageElement> _Items;

    public PageElementGroup(Page page)
    {
      Page = page ?? throw new ArgumentNullException(nameof(page));

      _Items = new List<PageElement>();
      DesiredSize = Size.Empty;

      // Lets the group follow removals and resets on the page. MoveTo moves this subscription when
      // the group changes page.
      Page.Elements.CollectionChanged += OnPageElementsCollectionChanged;
    }

    /// <summary>
    /// Страница
    /// </summary>
    public Page Page { get; private set; }

    /// <summary>
    /// Количество элементов
    /// </summary>
    public int Count => _Items.Count;

    public bool IsReadOnly => false;

    /// <summary>
    /// Желаемые размер
    /// </summary>
    public Size DesiredSize { get; set; }

    /// <summary>
    /// Ограничивающий прямоугольник
    /// </summary>
    public Rect Bounds
    {
      get
      {
        // With no members, Bounds is a rectangle at the origin sized to DesiredSize, so an empty
        // group still has a size.
        if (_Items.Count == 0)
          return new Rect(new Point(0, 0), DesiredSize.Width, DesiredSize.Height);

        // Union of the normalized member rectangles. For example, (0,0)-(4,2) and (3,1)-(6,5) give
        // (0,0)-(6,5).
        Rect res = Rect.Empty;

        foreach (PageElement item in _Items)
        {
          Rect bounds = new Rect(item.BeginPoint, item.EndPoint);
          if (res.IsEmpty)
            res = bounds;
          else
            res += bounds;
        }

        // This step only enlarges. The begin corner is kept, and width or height grows to
        // DesiredSize when smaller; for example, width 6 with a desired width of 10 becomes 10.
        if (res.Width < DesiredSize.Width)
          res = new Rect(res.BeginPoint, DesiredSize.Width, res.Height);
        if (res.Height < DesiredSize.Height)
          res = new Rect(res.BeginPoint, res.Width, DesiredSize.Height);

        return res;
      }
    }

    public PageElement this[int index]
    {
      get => _Items[index];
      // The setter replaces a member without the page check that Add and Insert perform.
      set => _Items[index] = value;
    }

    /// <summary>
    /// Добавление элемента в группу
    /// </summary>
    /// <param name="item">Элемент</param>
    public void Add(PageElement item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));
      if (item.Page != Page)
        throw new ArgumentOutOfRangeException(nameof(item));

      _Items.Add(item);
    }

    public void AddRange(IEnumerable<PageElement> items)
    {
      if (items == null)
        throw new ArgumentNullException(nameof(items));

      // Elements from other pages are skipped here, whereas Add and Insert throw for them.
      _Items.AddRange(items.Where(item => item.Page == Page));
    }

    public void Clear()
    {
      _Items.Clear();
    }

    public bool Contains(PageElement item)
    {
      return _Items.Contains(item);
    }

    public void CopyTo(PageElement[] array, int arrayIndex)
    {
      _Items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<PageElement> GetEnumerator()
    {
      return _Items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public int IndexOf(PageElement item)
    {
      return _Items.IndexOf(item);
    }

    public void Insert(int index, PageElement item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));
      if (item.Page != Page)
        throw new ArgumentOutOfRangeException(nameof(item));

      _Items.Insert(index, item);
    }

    public bool Remove(PageElement item)
    {
      return _Items.Remove(item);
    }

    public void RemoveAt(int index)
    {
      _Items.RemoveAt(index);
    }

    /// <summary>
    /// Перемещает группу элементов на другую страницу
    /// </summary>
    /// <param name="page">Целевая страница</param>
    public void MoveTo(Page page)
    {
      if (page == null)
        throw new ArgumentNullException(nameof(page));
      // Moving to the current page does nothing.
      if (page == Page)
        return;

      // The handler is detached first. Otherwise removing each member from the old page would
      // raise Remove and take it out of _Items while this loop enumerates it.
      Page.Elements.CollectionChanged -= OnPageElementsCollectionChanged;

      foreach (var item in _Items)
      {
        // Each member leaves the old page, which marks that page Changed, gets its Page reassigned
        // and is appended through the internal Add. That Add step does not mark the target page
        // Changed.
        Page.Elements.Remove(item);
        item.Page = page;
        page.Elements.Add(item);
      }

      Page = page;

      Page.Elements.CollectionChanged += OnPageElementsCollectionChanged;
    }

    /// <summary>
    /// Перемещает группу элементов на указанную дистанцию
    /// </summary>
    /// <param name="sourcePoint">Исходная точка перемещения</param>
    /// <param name="destinationPoint">Конечная точка перемещения</param>
    public void MoveTo(Point sourcePoint, Point destinationPoint)
    {
      // sourcePoint must lie inside the group's Bounds, edges included, or
      // ArgumentOutOfRangeException is thrown.
      if (!Bounds.Contains(sourcePoint))
        throw new ArgumentOutOfRangeException(nameof(sourcePoint));

      // Every member moves by the same offset. For example, source (10,10) and destination (15,20)
      // give dx 5 and dy 10, so a member beginning at (2,3) moves to (7,13).
      double dx = destinationPoint.X - sourcePoint.X;
      double dy = destinationPoint.Y - sourcePoint.Y;

      foreach (var item in _Items)
      {
        item.MoveTo(new Point(item.BeginPoint.X + dx, item.BeginPoint.Y + dy));
      }
    }

    #region Private

    /// <summary>
    /// Only Remove and Reset are handled. Removed elements leave the group, and on Reset the group
    /// keeps only the former members still on the page, now in the page's order.
    /// </summary>
    private void OnPageElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Remove:
          foreach (var oldItem in e.OldItems.OfType<PageElement>())
            Remove(oldItem);
          break;
        case NotifyCollectionChangedAction.Reset:
          var oldItems = _Items.ToList();
          _Items.Clear();
          _Items.AddRange(Page.Elements.Where(item => oldItems.Contains(item)));
          break;
      }
    }

    #endregion Private
  }
}
