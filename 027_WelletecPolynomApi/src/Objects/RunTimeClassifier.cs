/*
 * Object whose RunTimeType is fetched through RequestData into a cached field. SetValue stores
 * incoming values for that property index.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class RunTimeClassifier: ApiObject, IRunTimeClassifier
    {
        public RunTimeClassifier() : base(Meta.RunTimeClassifier)
        {
        }

        #region Implementation of IRunTimeClassifier

        private ObjectType _runTimeType;
        public ObjectType RunTimeType
        {
            get { return RequestData(Meta.RunTimeClassifier.RunTimeType, ref _runTimeType); }
        }

        #endregion

        protected override bool SetValue(byte index, object value)
        {
            // The base class gets the first chance to claim the index; only unclaimed indices are
            // checked here.
            if (base.SetValue(index, value))
            {
                return true;
            }
            if (Meta.RunTimeClassifier.RunTimeType.Match(index))
            {
                // The cast throws InvalidCastException if the value is not an ObjectType.
                _runTimeType = (ObjectType)value;
                return true;
            }
            return false;
        }
    }
}
