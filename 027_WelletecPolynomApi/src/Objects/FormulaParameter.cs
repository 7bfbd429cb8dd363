/*
 * Represents one parameter of a formula, with a name, body, position, owning formula and id, each
 * held in a private field. Property getters pass those fields by reference to RequestData, and
 * setters pass them to SendData. SetValue and GetValue map a member index onto the same fields
 * after the base class has had its turn. Delete hands removal to DeleteThis.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal class FormulaParameter : ApiObject, IFormulaParameter
    {
        private string _name;
        private string _body;
        /// <summary>
        /// As an int, this field reads 0 until RequestData or SetValue assigns it.
        /// </summary>
        private int _position;
        private IFormula _formula;
        private Guid _id;

        public FormulaParameter(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        #region Overrides of GraphObject

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Name and Id come from shared interfaces and are matched with Meta.FormulaParameter
            // as the type. Body, Position and Formula are members of Meta.FormulaParameter and
            // match on the index alone.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.FormulaParameter, index))
            {
                _name = (string)value;
                return true;
            }
            if (Meta.FormulaParameter.Body.Match(index))
            {
                _body = (string)value;
                return true;
            }
            if (Meta.FormulaParameter.Position.Match(index))
            {
                // Unboxing to int throws on null or on a boxed value of another type.
                _position = (int)value;
                return true;
            }
            if (Meta.FormulaParameter.Formula.Match(index))
            {
                _formula = (IFormula)value;
                return true;
            }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.FormulaParameter, index))
            {
                _id = (Guid)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads back name, body and position by index. For any other index it returns false, with
        /// value as base.GetValue left it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.FormulaParameter, index))
            {
                value = _name;
                return true;
            }
            if (Meta.FormulaParameter.Body.Match(index))
            {
                value = _body;
                return true;
            }
            if (Meta.FormulaParameter.Position.Match(index))
            {
                value = _position;
                return true;
            }
            return false;
        }

        #endregion

        #region Implementation of IAbleToHaveChangeableName

        public string Name
        {
            get => RequestData(Meta.FormulaParameter, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            set => SendData(Meta.FormulaParameter, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
        }

        #endregion

        #region Implementation of IFormulaParameter

        public string Body
        {
            get => RequestData(Meta.FormulaParameter.Body, ref _body);
            set => SendData(Meta.FormulaParameter.Body, ref _body, value);
        }

        public int Position
        {
            get => RequestData(Meta.FormulaParameter.Position, ref _position);
            set => SendData(Meta.FormulaParameter.Position, ref _position, value);
        }

        /// <summary>
        /// There is no setter. Apart from RequestData, only SetValue writes _formula.
        /// </summary>
        public IFormula Formula => RequestData(Meta.FormulaParameter.Formula, ref _formula);

        #endregion

        #region Implementation of IAbleToHaveId

        public Guid Id => RequestData(Meta.FormulaParameter, Meta.IntfAbleToHaveId.Id, ref _id);

        #endregion

        #region Implementation of IDeleteable

        public void Delete()
        {
            DeleteThis();
        }

        #endregion
    }
}
