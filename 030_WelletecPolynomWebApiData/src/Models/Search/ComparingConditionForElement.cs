using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <summary>
    ///     Условие сравнения с признаком (например, “Класс = Стандарты”)
    /// </summary>
    public class ComparingConditionForElement : ComparingCondition, IComparingConditionForElement
    {
    }
}
