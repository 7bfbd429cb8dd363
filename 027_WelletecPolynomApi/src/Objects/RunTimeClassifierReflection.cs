/*
 * Client-side proxy exposing one read-only value, the run-time ObjectType. It is fetched through
 * RequestData and filled by SetValue when the base class does not claim the index.
 */
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class RunTimeClassifierReflection : ApiObject, IRunTimeClassifierReflection
    {
        private ObjectType _runTimeType;

        public RunTimeClassifierReflection(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public ObjectType RunTimeType
        {
            get
            {
                return RequestData(Meta.Meta.RunTimeClassifierReflection.RunTimeType, ref _runTimeType);
            }
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.Meta.RunTimeClassifierReflection.RunTimeType.Match(index))
            {
                // Unboxing cast: the value must be a boxed ObjectType or a boxed value of its
                // underlying type, otherwise it throws.
                _runTimeType = (ObjectType) value;
                return true;
            }

            return false;
        }
    }
}
