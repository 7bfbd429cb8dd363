/*
 * Holds four string constants, Location, ClassID, ObjectID and Options, so every caller uses the
 * same spelling for each key.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Глоссарий для работы с BOSimpleProvider-ом
    /// </summary>
    public static class BOSimpleProviderGlossary
    {
        public const string Location = "location";
        public const string ClassID = "classID";
        public const string ObjectID = "objectID";
        public const string Options = "options";
    }
}
