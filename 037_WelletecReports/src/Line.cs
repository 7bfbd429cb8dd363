namespace Welletec.Reports
{
  /// <summary>
  /// Реализует линию разрыва.
  /// </summary>
  public class Line : PageElement
  {
    private LineEdge _EndEdge;
    private LineEdge _StartEdge;
    private double _Thickness;

    internal Line(Page page) : base(PageElementType.Line, page)
    {
      _StartEdge = LineEdge.None;
      _EndEdge = LineEdge.None;
      // New lines default to no end decorations and a thickness of 1.
      _Thickness = 1;
    }

    internal Line(DataModels.Line data, Page page) : base(data, page)
    {
      _StartEdge = data.StartEdge;
      _EndEdge = data.EndEdge;
      _Thickness = data.Thickness;
    }

    /// <summary>
    /// Получает или задает разрыв, выводимый в конце.
    /// </summary>
    public LineEdge EndEdge
    {
      get { return _EndEdge; }
      set { SetField(ref _EndEdge, value); }
    }

    /// <summary>
    /// Получает или задает разрыв, выводимый в начале.
    /// </summary>
    public LineEdge StartEdge
    {
      get { return _StartEdge; }
      set { SetField(ref _StartEdge, value); }
    }

    /// <summary>
    /// Получает или задает ширину.
    /// </summary>
    public double Thickness
    {
      get { return _Thickness; }
      set { SetField(ref _Thickness, value); }
    }

    /// <summary>
    /// Base fields are copied first through ToDataModel(line), then the line-specific fields.
    /// </summary>
    internal override DataModels.PageElement ToDataModel()
    {
      var line = new DataModels.Line();
      ToDataModel(line);
      line.StartEdge = _StartEdge;
      line.EndEdge = _EndEdge;
      line.Thickness = _Thickness;

      return line;
    }
  }
}
