using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Класс права пользователя или пользовательской группы в отношении справочника
    /// </summary>
    internal class ReferenceRight : ApiObject, IReferenceRight
    {
        private ISecurityAccessSubject _subject;

        public ReferenceRight(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Субъект (пользовательская группа или пользователь, для которого настроены права на справочник).
        /// </summary>
        public ISecurityAccessSubject Subject
        {
            // RequestData fetches the subject only when the cached field has not been filled by
            // SetValue.
            get { return RequestData(Meta.ReferenceRight.Subject, ref _subject); }
        }

        /// <summary>
        /// Base indices are tried first so inherited fields are never shadowed by this class's own
        /// handling.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.ReferenceRight.Subject.Match(index))
            {
                // The cast throws if the server sends a value of another type for this index.
                _subject = (ISecurityAccessSubject)value;
                return true;
            }

            // False tells the caller the index belongs to no field of this class or its bases.
            return false;
        }
    }
}
