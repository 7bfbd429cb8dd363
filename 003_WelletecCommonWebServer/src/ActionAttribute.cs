/*
 * Marks a method with the ActionType that code reading this attribute gets back through Type.
 */
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Server;

[AttributeUsage(AttributeTargets.Method)]
internal class ActionAttribute : Attribute
{
    #region Внутренние свойства

    public ActionType Type { get; }

    #endregion

    #region Конструкторы

    public ActionAttribute(ActionType type)
    {
        Type = type;
    }

    #endregion
}
