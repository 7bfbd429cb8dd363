/*
 * Rectangle page element that carries text, an image, a border thickness, markers and, in Company
 * documents, template data. Edits to Text or Image set this element Changed, and through
 * PageElement that also marks the page Changed. Border and size changes raise the Changed event.
 * ToDataModel fills the common element fields first, then the rectangle parts.
 */
using System;
using Welletec.Reports.DataModels;

namespace Welletec.Reports
{
  public class Rectangle : PageElement, IMarkableEntity, ITextContainer, IContentContainer, IImageContainer
  {
    internal Rectangle(Page page)
      : base(PageElementType.Rectangle, page)
    {
      Text = new Text(this);
      Image = new Image(this, page.Document.FilesManager);
      _BorderThickness = new Thickness(1);
      // A new rectangle gets template data only in Company documents; otherwise TemplateData stays
      // null.
      if (page.Document.Description.Type == DocumentType.Company)
        TemplateData = new RectangleTemplateData(this);
      Markers = new MarkerCollection(this.Page.MarkableEntities, this);

      // Any property change in the text or image becomes a Changed state for this element.
      Text.PropertyChanged += (_, __) => SetState(StatefulElementState.Changed);
      Image.PropertyChanged += (_, __) => SetState(StatefulElementState.Changed);
    }


    internal Rectangle(DataModels.Rectangle data, Page page)
      : base(data, page)
    {
      Text = new Text(data.Text, this);
      Image = new Image(data.Image, this, page.Document.FilesManager);
      _BorderThickness = data.BorderThickness;
      // Loaded template data is used when present. Without it, a Company document still gets a
      // fresh empty TemplateData.
      if (data.TemplateData != null)
        TemplateData = new RectangleTemplateData(data.TemplateData, this);
      else if (page.Document.Description.Type == DocumentType.Company)
        TemplateData = new RectangleTemplateData(this);

      // Markers are bound to the page's MarkableEntities, which PageElementCollection.Remove
      // clears for this element.
      Markers = new MarkerCollection(data.Markers, this.Page.MarkableEntities, this);

      Text.PropertyChanged += (_, __) => SetState(StatefulElementState.Changed);
      Image.PropertyChanged += (_, __) => SetState(StatefulElementState.Changed);
    }
    public Text Text { get; }

    public Image Image { get; }

    private Thickness _BorderThickness;
    public Thickness BorderThickness
    {
      get => _BorderThickness;
      set
      {
        SetField(ref _BorderThickness, value);
        // Changed is raised after every set, even when the value did not differ.
        Changed?.Invoke(this, EventArgs.Empty);
      }
    }

    public RectangleTemplateData TemplateData { get; }

    public MarkerCollection Markers { get; }

    internal override DataModels.PageElement ToDataModel()
    {
      var data = new DataModels.Rectangle();

      ToDataModel(data);

      data.Text = Text.ToDataModel();
      data.Image = Image.ToDataModel();
      data.BorderThickness = _BorderThickness;
      // TemplateData is null outside Company documents, so the data model then gets null too.
      data.TemplateData = TemplateData?.ToDataModel();

      data.Markers.AddRange(Markers);

      return data;
    }

    public event EventHandler Changed;

    protected override void OnStateChangingOverride(StatefulElementState newState)
    {
      base.OnStateChangingOverride(newState);

      if (newState == StatefulElementState.Destroyed)
      {
        // The template data and attributes are destroyed while the element is still in its
        // previous state.
        TemplateData?.SetState(StatefulElementState.Destroyed);

        foreach (var attribute in Attributes)
          attribute.SetState(StatefulElementState.Destroyed);
      }
    }

    protected override void OnStateChangedOverride()
    {
      base.OnStateChangedOverride();

      if (State == StatefulElementState.Normal)
      {
        TemplateData?.SetState(StatefulElementState.Normal);

        foreach (var attribute in Attributes)
          attribute.SetState(StatefulElementState.Normal);
      }
    }

    protected override void OnSizeChanged(Size oldSize, Size newSize)
    {
      base.OnSizeChanged(oldSize, newSize);
      // Size changes from either corner setter are surfaced through the same Changed event as
      // border changes.
      Changed?.Invoke(this, EventArgs.Empty);
    }

    #region IContentContainer

    /// <summary>
    /// The size comes from the normalized Bounds, so it is never negative whichever corner is
    /// which.
    /// </summary>
    Size IContentContainer.Size
    {
      get
      {
        var bounds = this.Bounds;
        return new Size(bounds.Width, bounds.Height);
      }
    }

    #endregion IContentContainer
  }
}
