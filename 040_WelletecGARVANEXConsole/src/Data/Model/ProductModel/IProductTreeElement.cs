/*
 * Declares three parameterless events. Two methods take a ProductComponent and share names with
 * the add and remove events, and there are parameterless add and remove condition actions.
 */
using System;

namespace Welletec.GARVANEX.Console.Data.Model.ProductModel
{
    public interface IProductTreeElement
    {
        event EventHandler AddConditionNotify;
        event EventHandler RemoveConditionNotify;
        event EventHandler SelectNotify;

        void ThrowAddConditionNotify(ProductComponent component);
        void ThrowRemoveConditionNotify(ProductComponent component);

        void AddCondition();
        void RemoveCondition();
    }
}
