/*
 * Defines four string constants used as names for the hash, first-row source id, written-row count
 * and intermediate cell text.
 */
namespace Welletec.Reports.Builder
{
    internal static class EssentialsNames
    {
        public const string HASH = "Hash";

        public const string FIRST_ROW_DATA_SOURCE_ID = "FirstRowSourceId";

        public const string WRITED_ROWS_COUNT = "WritedRowsCount";

        public const string INTERMEDIATE_CELL_TEXT = "IntermediateCellText";
    }
}
