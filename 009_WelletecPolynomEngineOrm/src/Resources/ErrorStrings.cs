namespace Welletec.Polynom.Engine.Orm.Resources
{
    /// <summary>
    /// Message texts of the ORM layer (the part shipped no resource file for them).
    /// </summary>
    public static class ErrorStrings
    {
        public static string AddRelationalElement => "Cannot add the element '{0}': an element with this name already exists.";

        public static string InvalidTransactionState => "The transaction is in an invalid state.";

        public static string InvalidCharacterOfName => "The name '{0}' contains the invalid character '{1}'.";

        public static string EmptyDatabase => "The database name is not set.";

        public static string ErrorThereIsNoUserWithSuchName => "There is no user with the name '{0}'.";
    }
}
