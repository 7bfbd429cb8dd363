/*
 * Base for all elements placed on a page. It carries identity, name, z-order, a fixed flag, two
 * corner points and attributes, and ties the element's state to its page. Elements start as New
 * when created and as Normal when loaded from a data model. The BeginPoint and EndPoint setters
 * report the old and new bounding size to OnSizeChanged, while MoveTo shifts the corners without
 * that report. A Changed element marks its Page Changed, Normal is cascaded to the attributes, and
 * Destroyed is pushed to the attributes before the transition.
 */
using System;

using Welletec.Reports.DataModels;

namespace Welletec.Reports
{
  /// <summary>
  /// Базовый класс для всех элементов страниц
  /// </summary>
  public abstract class PageElement : StatefulElement
  {
    #region Construction

    /// <summary>
    /// Creates a fresh element in state New, with a new Guid, an empty name, default corners and
    /// z-order 0.
    /// </summary>
    internal PageElement(PageElementType type, Page page)
      : base(StatefulElementState.New)
    {
      if (page == null)
        throw new ArgumentNullException(nameof(page));

      Page = page;
      Type = type;
      Id = Guid.NewGuid();
      _Name = string.Empty;
      _BeginPoint = default;
      _EndPoint = default;
      ZOrder = 0;
      IsFixed = false;
      Attributes = new AttributeCollection(this);
    }

    internal PageElement(DataModels.PageElement data, Page page)
      : base(StatefulElementState.Normal)
    {
      if (data == null)
        throw new ArgumentNullException(nameof(data));
      if (page == null)
        throw new ArgumentNullException(nameof(page));

      Page = page;
      Type = data.Type;
      Id = data.Id;
      // The name is interned, so equal names loaded from many elements share one string instance.
      _Name = string.Intern(data.Name);
      _BeginPoint = data.BeginPoint;
      _EndPoint = data.EndPoint;
      _ZOrder = data.ZOrder;
      _IsFixed = data.IsFixed;

      Attributes = new AttributeCollection(data.Attributes, this);
    }

    #endregion Construction

    #region Public properties

    /// <summary>
    /// Страница элемента
    /// </summary>
    public Page Page { get; internal set; }

    private bool _IsFixed;
    /// <summary>
    /// Признак наличия фиксации элемента
    /// </summary>
    public bool IsFixed
    {
      get => _IsFixed;
      set => SetField(ref _IsFixed, value);
    }

    private string _Name;
    /// <summary>
    /// Имя элемента
    /// </summary>
    public string Name
    {
      get => _Name;
      set => SetField(ref _Name, value);
    }

    /// <summary>
    /// Тип элемента
    /// </summary>
    public PageElementType Type { get; }

    private long _ZOrder;
    /// <summary>
    /// Положение элемента на странице
    /// </summary>
    public long ZOrder
    {
      get => _ZOrder;
      set => SetField(ref _ZOrder, value);
    }

    private Point _BeginPoint;
    /// <summary>
    /// Начальная точка элемента
    /// </summary>
    public Point BeginPoint
    {
      get => _BeginPoint;
      set
      {
        // The old and new Bounds are taken around the write so subclasses get both sizes. For
        // example, with begin (0,0) and end (10,5), setting BeginPoint to (2,0) reports 10x5 then
        // 8x5. OnSizeChanged runs on every set, even when the size is unchanged.
        Rect oldSize = Bounds;

        SetField(ref _BeginPoint, value);

        Rect newSize = Bounds;
        OnSizeChanged(new Size(oldSize.Width, oldSize.Height), new Size(newSize.Width, newSize.Height));
      }
    }

    private Point _EndPoint;
    /// <summary>
    /// Конечная точка элемента
    /// </summary>
    public Point EndPoint
    {
      get => _EndPoint;
      set
      {
        // This setter uses the same old/new Bounds sequence as BeginPoint.
        Rect oldSize = Bounds;

        SetField(ref _EndPoint, value);

        Rect newSize = Bounds;
        OnSizeChanged(new Size(oldSize.Width, oldSize.Height), new Size(newSize.Width, newSize.Height));
      }
    }

    /// <summary>
    /// Идентификатор элемента
    /// </summary>
    public Guid Id { get; private set; }

    /// <summary>
    /// Ограничивающий прямоугольник
    /// </summary>
    public Rect Bounds => new Rect(BeginPoint, EndPoint);

    /// <summary>Moves the right edge by <paramref name="delta"/> (the end point, or the begin point when it lies to the right).</summary>
    internal void MoveRightBound(double delta)
    {
      // The corners are not kept ordered, so the right edge may be either point. For example, with
      // begin (8,0), end (3,4) and delta 2, BeginPoint moves to (10,0).
      if (_EndPoint.X >= _BeginPoint.X)
        EndPoint = new Point(_EndPoint.X + delta, _EndPoint.Y);
      else
        BeginPoint = new Point(_BeginPoint.X + delta, _BeginPoint.Y);
    }

    /// <summary>Moves the bottom edge (the larger Y) by <paramref name="delta"/>.</summary>
    internal void MoveBottomBound(double delta)
    {
      // Like MoveRightBound, this picks whichever point has the larger Y, or EndPoint on a tie.
      if (_EndPoint.Y >= _BeginPoint.Y)
        EndPoint = new Point(_EndPoint.X, _EndPoint.Y + delta);
      else
        BeginPoint = new Point(_BeginPoint.X, _BeginPoint.Y + delta);
    }

    /// <summary>
    /// Атрибуты элемента
    /// </summary>
    public AttributeCollection Attributes { get; }

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Перемещение элемента
    /// </summary>
    /// <param name="destinationPoint"></param>
    public void MoveTo(Point destinationPoint)
    {
      // Places BeginPoint at the destination and moves EndPoint by the offset from the normalized
      // rectangle's begin corner. For example, begin (1,2), end (4,6) and destination (10,10) give
      // end (13,14). The backing fields are written directly, so OnSizeChanged is not called and
      // only the Changed state is set.
      var oldRect = new Rect(_BeginPoint, _EndPoint);

      _BeginPoint = destinationPoint;
      _EndPoint += destinationPoint - oldRect.BeginPoint;

      SetState(StatefulElementState.Changed);
    }

    #endregion Public methods

    #region Internal methods

    /// <summary>
    /// Конвертация в модель данных
    /// </summary>
    /// <returns></returns>
    internal abstract DataModels.PageElement ToDataModel();

    /// <summary>
    /// Fills the fields shared by all element types into a data model a subclass has already
    /// created. Attributes are appended after any already present in data.Attributes.
    /// </summary>
    internal void ToDataModel(DataModels.PageElement data)
    {
      if (data == null)
        throw new ArgumentNullException(nameof(data));

      data.Id = Id;
      data.BeginPoint = _BeginPoint;
      data.EndPoint = _EndPoint;
      data.IsFixed = _IsFixed;
      data.Name = _Name;
      data.Type = Type;
      data.ZOrder = ZOrder;
      data.Attributes.Capacity = Attributes.Count;
      for (int i = 0; i < Attributes.Count; i++)
        data.Attributes.Add(Attributes[i].ToDataModel());
    }

    /// <summary>
    /// Refuses any Id already present on the page, including this element's own current Id, and
    /// then returns false without changing anything.
    /// </summary>
    internal bool SetId(Guid id)
    {
      if (Page.Elements.Contains(id))
        return false;

      Id = id;

      return true;
    }

    #endregion Internal methods

    #region Protected mehtods

    /// <summary>
    /// Hook for subclasses, called by the corner setters with the bounding sizes from before and
    /// after the change.
    /// </summary>
    protected virtual void OnSizeChanged(Size oldSize, Size newSize)
    {
    }

    /// <summary>
    /// Normal is cascaded to every attribute. Changed bubbles up so the page is marked Changed too.
    /// </summary>
    protected override void OnStateChangedOverride()
    {
      base.OnStateChangedOverride();

      if (State == StatefulElementState.Normal)
      {
        foreach (var attribute in Attributes)
          attribute.SetState(StatefulElementState.Normal);
      }

      if (State == StatefulElementState.Changed)
        Page.SetState(StatefulElementState.Changed);
    }

    /// <summary>
    /// Destroyed is pushed to the attributes while this element is still in its previous state.
    /// </summary>
    protected override void OnStateChangingOverride(StatefulElementState newState)
    {
      base.OnStateChangingOverride(newState);

      if (newState == StatefulElementState.Destroyed)
      {
        foreach (var attribute in Attributes)
          attribute.SetState(StatefulElementState.Destroyed);
      }
    }

    #endregion Protected mehtods
  }
}
