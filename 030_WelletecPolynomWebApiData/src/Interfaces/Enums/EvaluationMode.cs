/*
 * Evaluation scope: none, a single item, or a group; default is None.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum EvaluationMode
    {
        None,

        Single,

        Group
    }
}
