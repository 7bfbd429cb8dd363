#pragma warning disable 1591
using ModelSubscriptionDispatcher = Welletec.Polynom.Common.Subscriptions.IPublisher;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    /// <summary>
    /// <para lang="en">Comparing condition</para>
    /// <para lang="ru">Сравниваемое условие</para>
    /// </summary>
    public interface IComparingCondition : IModelObject
        , ModelSubscriptionDispatcher
        , IStoreable
        , IAbleToDie
    {
        /// <summary>
        /// <para lang="en">Comparing condition data
        /// </para>
        /// <para lang="ru">Данные сравниваемого условия
        /// </para>
        /// </summary>
        IComparingConditionData Data { get; }

        // 1:m
        /// <summary>
        /// <para lang="en">Comparing condition definition
        /// </para>
        /// <para lang="ru">Определение сравниваемого условия
        /// </para>
        /// </summary>
        IComparingConditionDefinition ComparingConditionDefinition { get; }

        // 1:1
        /// <summary>
        /// <para lang="en">End of comparing condition definition
        /// </para>
        /// <para lang="ru">Конец определения сравниваемого условия
        /// </para>
        /// </summary>
        IComparingConditionDefinitionEnd ComparingConditionDefinitionEnd { get; }

        #region IsEnabled
        /// <summary>
        /// <para lang="en">Flag indicating condition enabling in search settings
        /// </para>
        /// <para lang="ru">Признак включенности условия в настройки поиска
        /// </para>
        /// </summary>
        bool IsEnabled { get; set; }
        #endregion IsEnabled

        /// <summary>
        /// <para lang="en">Flag indicating obligatory condition
        /// </para>
        /// <para lang="ru">Признак обязательного условия
        /// </para>
        /// </summary>
        bool IsMandatory { get; }

        #region Name
        /// <summary>
        /// <para lang="en">Name comparing condition
        /// </para>
        /// <para lang="ru">Наименование сравниваемого условия
        /// </para>
        /// </summary>
        string Name { get; }
        #endregion Name
    }
}
#pragma warning restore 1591
