/*
 * Keeps a grid of column widths and row heights in step with the element's size. Adding,
 * inserting, removing or resizing a column or row moves the right or bottom bound by the same
 * amount. A resize coming from outside is instead spread over the existing columns and rows by
 * RecalculateContent. The _IgnoreSizeChanging flag separates these two paths so that one change is
 * not applied twice.
 */
namespace Welletec.Reports
{
  /// <summary>
  /// Реализует область вывода.
  /// </summary>
  public class OutputArea : PageElement
  {
    /// <summary>
    /// Column widths in order; their sum follows the element width through the methods below.
    /// </summary>
    private readonly List<double> _Columns;
    private readonly List<double> _Rows;
    /// <summary>
    /// Floors applied when a shrink is spread over columns or rows; the public methods reject
    /// values below 1, which matches them.
    /// </summary>
    private readonly int _MinColumnWidth = 1;
    private readonly int _MinRowHeight = 1;
    /// <summary>
    /// Set while this class moves its own bounds or adjusts its own lists, so that
    /// RecalculateContent does nothing.
    /// </summary>
    private bool _IgnoreSizeChanging;

    internal OutputArea(Page page) : base(PageElementType.OutputArea, page)
    {
      _Columns = new List<double>();
      _Rows = new List<double>();
    }

    internal OutputArea(DataModels.OutputArea data, Page page) : base(data, page)
    {
      // Copies the lists so later edits here do not change the data model that was loaded.
      _Columns = new List<double>(data.Columns);
      _Rows = new List<double>(data.Rows);
    }

    /// <summary>
    /// Получает список ширин столбцов.
    /// </summary>
    public IReadOnlyList<double> Columns => _Columns;

    /// <summary>
    /// Получает список высот строк.
    /// </summary>
    public IReadOnlyList<double> Rows => _Rows;

    /// <summary>
    /// Добавляет столбец.
    /// </summary>
    /// <param name="width">Ширина.</param>
    public void AddColumn(double width)
    {
      // Rejects widths below the minimum column width of 1.
      if (width < 1)
        throw new ArgumentOutOfRangeException(nameof(width));

      _Columns.Add(width);
      // The bound already grows by exactly the new width; the flag stops any OnSizeChanged raised
      // by the move from adding the same delta to the last column as well.
      _IgnoreSizeChanging = true;
      this.MoveRightBound(width);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Добавляет столбцы.
    /// </summary>
    /// <param name="width">Ширина.</param>
    /// <param name="count">Количество столбцов.</param>
    public void AddColumns(uint count, double width)
    {
      if (width < 1)
        throw new ArgumentOutOfRangeException(nameof(width));

      // With count 0 nothing is added and the bound moves by 0.
      for (int i = 0; i < count; i++)
        _Columns.Add(width);

      _IgnoreSizeChanging = true;
      // Three columns of width 20 move the right bound by 60.
      this.MoveRightBound(width * count);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Добавляет строку
    /// </summary>
    /// <param name="height">Высота строки.</param>
    public void AddRow(double height)
    {
      if (height < 1)
        throw new ArgumentOutOfRangeException(nameof(height));

      _Rows.Add(height);
      _IgnoreSizeChanging = true;
      this.MoveBottomBound(height);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Добавляет строки.
    /// </summary>
    /// <param name="height">Высота строк.</param>
    /// <param name="count">Количество строк.</param>
    public void AddRows(uint count, double height)
    {
      if (height < 1)
        throw new ArgumentOutOfRangeException(nameof(height));

      for (int i = 0; i < count; i++)
        _Rows.Add(height);

      _IgnoreSizeChanging = true;
      this.MoveBottomBound(height * count);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Вставляет столбец.
    /// </summary>
    /// <param name="index">Индекс.</param>
    /// <param name="width">Ширина.</param>
    public void InsertColumn(int index, double width)
    {
      if (width < 1)
        throw new ArgumentOutOfRangeException(nameof(width));
      // Out-of-range indexes are clamped to the ends instead of throwing, so -5 inserts first and
      // a large index appends.
      if (index < 0)
        index = 0;
      if (index > _Columns.Count)
        index = _Columns.Count;

      _Columns.Insert(index, width);
      _IgnoreSizeChanging = true;
      this.MoveRightBound(width);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Вставляет строку.
    /// </summary>
    /// <param name="index">Индекс.</param>
    /// <param name="height">Высота.</param>
    public void InsertRow(int index, double height)
    {
      if (height < 1)
        throw new ArgumentOutOfRangeException(nameof(height));
      if (index < 0)
        index = 0;
      if (index > _Rows.Count)
        index = _Rows.Count;

      _Rows.Insert(index, height);
      _IgnoreSizeChanging = true;
      this.MoveBottomBound(height);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Удаляет столбец.
    /// </summary>
    /// <param name="index">Индекс.</param>
    public void RemoveColumn(int index)
    {
      // Unlike the insert methods, an invalid index throws here.
      if (index < 0 || index > _Columns.Count - 1)
        throw new ArgumentOutOfRangeException(nameof(index));

      var width = _Columns[index];
      _Columns.RemoveAt(index);
      _IgnoreSizeChanging = true;
      // Shrinks the element by the removed width, so the remaining widths still sum to the element
      // width.
      this.MoveRightBound(-width);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Удаляет строку.
    /// </summary>
    /// <param name="index">Индекс.</param>
    public void RemoveRow(int index)
    {
      if (index < 0 || index > _Rows.Count - 1)
        throw new ArgumentOutOfRangeException(nameof(index));

      var height = _Rows[index];
      _Rows.RemoveAt(index);
      _IgnoreSizeChanging = true;
      this.MoveBottomBound(-height);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Задает ширину столбца.
    /// </summary>
    /// <param name="index">Индекс.</param>
    /// <param name="width">Ширина.</param>
    public void SetColumn(int index, double width)
    {
      if (index < 0 || index > _Columns.Count - 1)
        throw new ArgumentOutOfRangeException(nameof(index));

      if (width < 1)
        throw new ArgumentOutOfRangeException(nameof(width));

      // Only the difference moves the bound: changing a width of 20 to 35 gives a delta of 15.
      var delta = width - _Columns[index];
      _Columns[index] = width;
      _IgnoreSizeChanging = true;
      this.MoveRightBound(delta);
      _IgnoreSizeChanging = false;
    }

    /// <summary>
    /// Задает высоту строки.
    /// </summary>
    /// <param name="index">Индекс.</param>
    /// <param name="height">Высота.</param>
    public void SetRow(int index, double height)
    {
      if (index < 0 || index > _Rows.Count - 1)
        throw new ArgumentOutOfRangeException(nameof(index));

      if (height < 1)
        throw new ArgumentOutOfRangeException(nameof(height));

      var delta = height - _Rows[index];
      _Rows[index] = height;
      _IgnoreSizeChanging = true;
      this.MoveBottomBound(delta);
      _IgnoreSizeChanging = false;
    }

    internal override DataModels.PageElement ToDataModel()
    {
      var outputArea = new DataModels.OutputArea();
      ToDataModel(outputArea);
      // Copies so the data model does not share the live lists.
      outputArea.Columns = new List<double>(_Columns);
      outputArea.Rows = new List<double>(_Rows);

      return outputArea;
    }

    protected override void OnSizeChanged(Size oldSize, Size newSize)
    {
      // Adjusts the grid before the base handling runs, so the columns and rows already match the
      // new size by then.
      RecalculateContent(oldSize, newSize);
      base.OnSizeChanged(oldSize, newSize);
    }

    private void RecalculateContent(Size oldSize, Size newSize)
    {
      // Skips size changes caused by this class's own bound moves.
      if (_IgnoreSizeChanging)
        return;

      // Guards against re-entry while the lists are being adjusted.
      _IgnoreSizeChanging = true;

      if (_Columns.Count > 0)
      {
        var deltaX = newSize.Width - oldSize.Width;
        // Growth goes entirely to the last column: columns [40, 60] with width going from 100 to
        // 130 become [40, 90].
        if (deltaX >= 0)
          _Columns[_Columns.Count - 1] += deltaX;
        else
        {
          // A shrink is taken from the last column backwards. For [10, 5, 3] and deltaX -6, column
          // 2 drops to 1 and deltaX becomes -4, column 1 drops to 1 and deltaX becomes 0, and
          // column 0 stays at 10, giving [10, 1, 1] with a sum of 12.
          for (var i = _Columns.Count - 1; i >= 0; i--)
          {
            var resultWidth = _Columns[i] + deltaX;
            // Strict comparison: a column that would land exactly on the minimum is clamped, and
            // the loop moves on to the next column.
            if (resultWidth > _MinColumnWidth)
            {
              _Columns[i] = resultWidth;
              break;
            }

            // Gives back the part of the shrink this column absorbed. If every column reaches the
            // minimum, the loop ends there.
            deltaX += (_Columns[i] - _MinColumnWidth);
            _Columns[i] = _MinColumnWidth;
          }
        }
      }

      if (Rows.Count > 0)
      {
        var deltaY = newSize.Height - oldSize.Height;
        // Rows follow the same rule as columns, with growth going to the last row and a shrink
        // taken from the bottom up.
        if (deltaY >= 0)
          _Rows[_Rows.Count - 1] += deltaY;
        else
        {
          for (var i = _Rows.Count - 1; i >= 0; i--)
          {
            var resultHeight = _Rows[i] + deltaY;
            if (resultHeight > _MinRowHeight)
            {
              _Rows[i] = resultHeight;
              break;
            }

            deltaY += (_Rows[i] - _MinRowHeight);
            _Rows[i] = _MinRowHeight;
          }
        }
      }

      _IgnoreSizeChanging = false;

    }
  }
}
