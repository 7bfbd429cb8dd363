
/*
 * Shared string constants: one name and two delimiter strings.
 */
namespace Welletec.Polynom.Api.DataContract
{
    public static class GlobalConsts
    {
        public static readonly string BoSimple = "BOSimple";
        public static readonly string BoSimpleLocationDelimiter = "***";
        public static readonly string AdditionLocationsDelimiter = "_|_";
    }
}
