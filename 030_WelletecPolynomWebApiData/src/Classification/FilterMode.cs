/*
 * Text filter modes with implicit values 0–2, so StartWith is the default.
 */
namespace Welletec.Polynom.Web.Api.Data.Classification;

public enum FilterMode
{
    StartWith,
    Contains,
    MatchText
}
