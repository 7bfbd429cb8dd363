using WrapperTable = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ITable;

namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The server's forms of a table's filter reset and sorting: the wrappers' table clears each column's filter and
    /// applies the filters; sorting is the wrappers' ApplySort.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(ITable apiObject)
        {
            public void ResetFilters()
            {
                var table = apiObject.GetWrapper<WrapperTable>();
                table.Columns.ForEach(column => column.ClearFilter());
                table.ApplyFilters();
            }

            public void ApplySorting() => apiObject.GetWrapper<WrapperTable>().ApplySort();
        }
    }
}
