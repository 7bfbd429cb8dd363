namespace Welletec.Polynom.Api.Clients
{
    public static partial class RepairPartlibLocation
    {
        // The part library's catalogue tables (classes with known faults and their patch numbers,
        // our own classes, wrong material names and their replacements, parameter names) are not
        // part of this source. They are empty, so the table-driven repairs match nothing and only
        // the rule-based repairs run.

        /// <summary>Pairs of class and patch number, sorted by class.</summary>
        private static readonly string[] BadClasses = [];

        private static readonly string[] MaterialNameFixClasses = [];

        /// <summary>Sorted class names.</summary>
        private static readonly string[] OurClasses = [];

        /// <summary>Rows of wrong and correct material name.</summary>
        private static readonly string[][] C_Material_Names_Table = [];

        private static readonly string[][] C_Material_Names_TableText = [];

        private static readonly string[][] C_Material_Names_TableParams = [];

        /// <summary>Pairs of material and note.</summary>
        private static readonly string[] Patch_04_Table_1 = [];

        private static readonly string[] TrailingSpaceParameterNames = [];
    }
}
