using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface ICustomCondition
    /// <summary>
    /// Условие на основе запроса пользователя, а не на основе конструкций инжекта
    /// </summary>
    public interface ICustomCondition : IOwnerScope
    {
        ICustomConditionData Data { get; }
        bool Enabled { get; set; }
        /// <summary>
        /// Parent complex condition; setting it moves this condition into a tree of conditions.
        /// </summary>
        IComplexCondition ComplexCondition { get; set; }
        IPropertyOwnerScope IntersectScope { get; }
        /// <summary>
        /// Changes IntersectScope through an explicit call, since the property itself has no
        /// setter.
        /// </summary>
        void SetIntersectScope(IPropertyOwnerScope intersectScope);
        /// <summary>
        /// Создает клон со всеми зависимыми объектами, но не сохраняет его. Сохраняет только данные.
        /// </summary>
        ICustomCondition MakePersistentClone();
    }
    #endregion
}
