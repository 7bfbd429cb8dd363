/*
 * Empty marker class with no members.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

public class SearchResult { }
