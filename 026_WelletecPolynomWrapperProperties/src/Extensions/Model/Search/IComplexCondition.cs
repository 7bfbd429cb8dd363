/*
 * Declares a condition that groups other custom conditions under one intersection flag, with
 * methods to add or remove members and a link definition end.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface IComplexCondition

    public interface IComplexCondition : ICustomCondition
    {
        new IComplexConditionData Data { get; }
        bool IntersectionType { get; set; }
        IModelCollection<ICustomCondition> Conditions { get; }

        bool RemoveCondition(ICustomCondition condition);
        void AddCondition(ICustomCondition condition);
        ILinkDefinitionEnd LinkDefinitionEnd { get; }
    }

    #endregion
}
