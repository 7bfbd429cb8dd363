/*
 * Represents an evaluation-property object with a formula, a flag for using the property value,
 * and an appointed formula, each cached in a private field. Getters go through RequestData and the
 * two writable properties through SendData, each passing its meta entry and its backing field by
 * ref. SetValue and GetValue let the base class try the byte index first, then test each meta
 * entry's Match in turn to find the field.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class EvaluationPropertyInfo : ApiObject, IEvaluationPropertyInfo
    {
        private IFormula _formula;
        private bool _usePropertyValue;
        private IAppointedFormula _appointedFormula;

        public EvaluationPropertyInfo(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public IFormula Formula
        {
            get => this.RequestData(Meta.EvaluationPropertyInfo.Formula, ref this._formula);
            set => this.SendData(Meta.EvaluationPropertyInfo.Formula, ref this._formula, value);
        }
        public bool UsePropertyValue
        {
            get => this.RequestData(Meta.EvaluationPropertyInfo.UsePropertyValue, ref this._usePropertyValue);
            set => this.SendData(Meta.EvaluationPropertyInfo.UsePropertyValue, ref this._usePropertyValue, value);
        }
        public IAppointedFormula AppointedFormula => this.RequestData(Meta.EvaluationPropertyInfo.AppointedFormula, ref this._appointedFormula);

        
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.EvaluationPropertyInfo.Formula.Match(index))
            {
                this._formula = (IFormula)value;
                return true;
            }

            if (Meta.EvaluationPropertyInfo.UsePropertyValue.Match(index))
            {
                // The unboxing cast needs value to be a boxed bool. Null or any other type throws.
                this._usePropertyValue = (bool)value;
                return true;
            }

            if (Meta.EvaluationPropertyInfo.AppointedFormula.Match(index))
            {
                this._appointedFormula = (IAppointedFormula)value;
                return true;
            }

            // False means neither the base class nor any entry here claimed the index.
            return false;
        }
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.EvaluationPropertyInfo.Formula.Match(index))
            {
                 // The formula is passed through GetStrongApiEntity rather than returned straight
                 // from the field, unlike the flag below.
                 value = this.GetStrongApiEntity(this._formula);
                return true;
            }

            if (Meta.EvaluationPropertyInfo.UsePropertyValue.Match(index))
            {
                value = this._usePropertyValue;
                return true;
            }

            return false;
        }
    }
}
