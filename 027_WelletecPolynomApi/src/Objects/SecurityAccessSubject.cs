/*
 * Abstract base for security subjects, Role among them. It adds a read-only Guid identifier to
 * SecurityElement. The id is requested with the id interface member resolved against this type's
 * metadata, and SetValue fills it once the base classes decline the index.
 */
using System;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class SecurityAccessSubject : SecurityElement, ISecurityAccessSubject
    {
        private Guid _id;

        protected SecurityAccessSubject(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public Guid Id
        {
            get
            {
                return RequestData(Meta.Meta.SecurityAccessSubject, Meta.Meta.IntfAbleToHaveId.Id, ref _id);
            }
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            // Only reached when SecurityElement and ApiObject did not take the index.
            if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.SecurityAccessSubject, index))
            {
                _id = (Guid) value;
                return true;
            }

            return false;
        }
    }
}
