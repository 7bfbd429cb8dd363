using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView;

public class ClassificationTreeFilterItem : IClassificationTreeFilterItem
{
    public IScopeData Scope { get; set; }
    public IClassificationObject Instance { get; set; }
    public bool Selected { get; set; }
}
