/*
 * Declares a named, deletable stored condition that wraps a custom condition together with its
 * owner scope and user options. As an IInNeedToCompleteCreate it also has a completion step after
 * creation.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Conditions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface IStoredCondition

    /// <summary>
    /// Объект, описывающий собственные настройки условия (name, id).
    /// </summary>
    public interface IStoredCondition : IStoredConditionFromSecurity, IAbleToHaveChangeableName, IDeleteable, IAbleToHaveId, IInNeedToCompleteCreate
    {
        IStoredConditionData Data { get; }
        ICustomCondition Condition { get; set; }
        IOwnerScope OwnerScope { get; set; }
        IUserOptions UserOptions { get; }
    }

    #endregion
}
