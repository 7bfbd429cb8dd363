/*
 * Contract for a filter over model objects. ShouldBeShown decides for one object at a time whether
 * it is shown. The two publisher lists give the publishers tied to the filter options and to a
 * given list of objects. The boolean properties report which kinds of filtering are active, and
 * GetFilterScope returns the property owner scope the filter works in.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Filters
{
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
    using System.Collections.Generic;

    public interface IMainObjectsFilter
    {
        bool ShouldBeShown(IModelObject modelObject);
        IList<IPublisher> GetFilterOptionsPublishers();
        IList<IPublisher> GetFilteredObjectsPublishers(IList<IModelObject> modelObjects);
        bool IsGlobalFiltrationIgnored
        {
            get;
        }

        bool IsThereFilterByApplicability
        {
            get;
        }

        bool IsThereFilterByRestrictedList
        {
            get;
        }

        bool IsThereAnyEnabledFilters
        {
            get;
        }

        bool IsThereFilterByGroupsWithElements
        {
            get;
        }

        IPropertyOwnerScope GetFilterScope();
    }
}
