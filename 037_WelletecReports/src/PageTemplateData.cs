/*
 * Holds the template settings of a page: a base report id and name, a page index within that
 * report, attributes, and two system scripts named BeforeFill and AfterFill. It is created empty
 * for a new page or from a data model, and ToDataModel writes the same fields back. Its state is
 * tied to the page. Changed marks the page Changed, Normal is cascaded to both scripts and every
 * attribute, and Destroyed is pushed to them before the transition.
 */
using System;
using Welletec.Reports.DataModels;

namespace Welletec.Reports
{
  public class PageTemplateData : StatefulElement
  {
    internal PageTemplateData(Page page)
    {
      if (page == null)
        throw new ArgumentNullException(nameof(page));

      Page = page;
      _BaseReport = string.Empty;
      // A new template starts with an empty BaseReport, page index -1 and BaseReportId left at its
      // default.
      _BaseReportPageIndex = -1;
      Attributes = new AttributeCollection(this);
      BeforeFillScript = CreateBeforeFillScript(null);
      AfterFillScript = CreateAfterFillScript(null);
    }

    internal PageTemplateData(DataModels.PageTemplateData data, Page page)
    {
      if (data == null)
        throw new ArgumentNullException(nameof(data));
      if (page == null)
        throw new ArgumentNullException(nameof(page));

      Page = page;
      _BaseReportId = data.BaseReportId;
      _BaseReport = data.BaseReport;
      _BaseReportPageIndex = data.BaseReportPageIndex;
      Attributes = new AttributeCollection(data.Attributes, this);
      // Only the script bodies come from the data. The name, return type, argument and system flag
      // are always rebuilt by the Create methods.
      BeforeFillScript = CreateBeforeFillScript(data.BeforeFillScript);
      AfterFillScript = CreateAfterFillScript(data.AfterFillScript);
    }

    /// <summary>
    /// Guid исходного отчета, который используется в качестве шаблона
    /// </summary>
    public Guid BaseReportId
    {
      get => _BaseReportId;
      set => SetField(ref _BaseReportId, value);
    }
    private Guid _BaseReportId;

    public string BaseReport
    {
      get => _BaseReport;
      set => SetField(ref _BaseReport, value);
    }
    private string _BaseReport;

    /// <summary>
    /// Номер страницы в исходном отчете, которая используется в качестве шаблона
    /// </summary>
    public int BaseReportPageIndex
    {
      get => _BaseReportPageIndex;
      set => SetField(ref _BaseReportPageIndex, value);
    }
    private int _BaseReportPageIndex;

    public Page Page { get; }

    public AttributeCollection Attributes { get; set; }

    public ScriptFunction BeforeFillScript { get; }

    public ScriptFunction AfterFillScript { get; }

    internal DataModels.PageTemplateData ToDataModel()
    {
      var data = new DataModels.PageTemplateData();

      data.BaseReportId = _BaseReportId;
      data.BaseReport = _BaseReport;
      data.BaseReportPageIndex = _BaseReportPageIndex;
      // Capacity is preset to the attribute count before the attributes are appended in order.
      data.Attributes.Capacity = Attributes.Count;
      for (int i = 0; i < Attributes.Count; i++)
        data.Attributes.Add(Attributes[i].ToDataModel());
      data.BeforeFillScript = BeforeFillScript.ToDataModel();
      data.AfterFillScript = AfterFillScript.ToDataModel();

      return data;
    }

    protected override void OnStateChangedOverride()
    {
      base.OnStateChangedOverride();

      // Changed is forwarded to the page and the method returns at once, so nothing is cascaded to
      // the children in that case.
      if (State == StatefulElementState.Changed)
      {
        Page.SetState(StatefulElementState.Changed);
        return;
      }

      if (State == StatefulElementState.Normal)
      {
        BeforeFillScript.SetState(StatefulElementState.Normal);
        AfterFillScript.SetState(StatefulElementState.Normal);

        foreach (var attribute in Attributes)
          attribute.SetState(StatefulElementState.Normal);
      }
    }

    /// <summary>
    /// Destroyed reaches the scripts and attributes before this object's own state changes.
    /// </summary>
    protected override void OnStateChangingOverride(StatefulElementState newState)
    {
      base.OnStateChangingOverride(newState);

      if (newState == StatefulElementState.Destroyed)
      {
        BeforeFillScript.SetState(StatefulElementState.Destroyed);
        AfterFillScript.SetState(StatefulElementState.Destroyed);

        foreach (var attribute in Attributes)
          attribute.SetState(StatefulElementState.Destroyed);
      }
    }

    /// <summary>
    /// Builds a system script named BeforeFill that returns void and takes one argument given as
    /// the pair (BeforeFillPageEventArgs, args). The body comes from data, or stays unset when data
    /// is null.
    /// </summary>
    private ScriptFunction CreateBeforeFillScript(DataModels.ScriptFunction data)
    {
      var script = new DataModels.ScriptFunction();

      script.Name = "BeforeFill";
      script.ReturnType = "void";
      script.Arguments.Add(new Tuple<string, string>("BeforeFillPageEventArgs", "args"));
      if (data != null)
        script.Body = data.Body;
      script.IsSystem = true;

      return new Welletec.Reports.ScriptFunction(script, this);
    }

    /// <summary>
    /// Same construction as CreateBeforeFillScript, for AfterFill with an AfterFillPageEventArgs
    /// argument.
    /// </summary>
    private ScriptFunction CreateAfterFillScript(DataModels.ScriptFunction data)
    {
      var script = new DataModels.ScriptFunction();

      script.Name = "AfterFill";
      script.ReturnType = "void";
      script.Arguments.Add(new Tuple<string, string>("AfterFillPageEventArgs", "args"));
      if (data != null)
        script.Body = data.Body;
      script.IsSystem = true;

      return new Welletec.Reports.ScriptFunction(script, this);
    }
  }
}
