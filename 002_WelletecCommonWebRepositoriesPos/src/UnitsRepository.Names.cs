// Table, Column and Parameter names UnitsRepository uses; they point at Names.OrgUnits.
namespace Welletec.Common.Web.Repositories.PostgreSQL;

internal partial class UnitsRepository
{
    private static class Table
    {
        public const string ORG_UNITS = Names.OrgUnits.TABLE_NAME;
    }

    private static class Column
    {
        public const string ID = Names.OrgUnits.Fields.ID;
        public const string NAME = Names.OrgUnits.Fields.NAME;
        public const string PARENT_ID = Names.OrgUnits.Fields.PARENT_ID;
    }

    private static class Parameter
    {
        public const string NAME = Names.OrgUnits.Params.NAME;
        public const string PARENT_ID = Names.OrgUnits.Params.PARENT_ID;
    }
}
