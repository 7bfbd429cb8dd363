/*
 * Presents the session's license list as an ApiCollection. Enumeration and Count both read the
 * session's InnerLicenses at call time, so this collection stores no items of its own.
 */
using Welletec.Polynom.Api.Objects;
using System.Collections;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Collections
{
    class LicenseCollection : ApiCollection, ILicenseCollection
    {
        private Session _session;

        public LicenseCollection(Session session) : base(session, session.ObjectIdGenerator)
        {
            _session = session;
        }

        public IEnumerator<ILicense> GetEnumerator()
        {
            return _session.InnerLicenses.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The data comes from the session rather than a proxy client, so this override does
        /// nothing.
        /// </summary>
        internal override void InnerSetProxyClient(Interfaces.IProxyClient proxyClient) { }

        protected override int InnerGetCollectionCount()
        {
            return _session.InnerLicenses.Count;
        }
    }
}
