/*
 * Accumulates object data for one batched operation, each entry added together with the object it
 * came from. Run passes the whole instance to the proxy client, which can read the data back
 * through ObjectDatas. Additions and snapshots share one private lock.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api
{
    internal class WideOperation : IWideOperation
    {
        private readonly IProxyClient _proxyClient;
        private readonly List<ApiObjectData> _objectDatas;
        private readonly HashSet<IApiObject> _sources;
        private readonly object _locker;
        /// <summary>
        /// Separate from _locker, so holding one does not block the other.
        /// </summary>
        public readonly object ExternLocker;

        public WideOperation(IProxyClient proxyClient)
        {
            _proxyClient = proxyClient;
            _objectDatas = new List<ApiObjectData>();
            _sources = new HashSet<IApiObject>();
            _locker = new object();
            ExternLocker = new object();
            Extern = new Dictionary<ApiObjectIdentifier, HashSet<ValueHash>>();
        }

        public object[] ObjectDatas
        {
            get
            {
                // Copies under the lock, so callers get a snapshot that later AddOperationData
                // calls do not change.
                lock (_locker)
                    return _objectDatas.Cast<object>().ToArray();
            }
        }

        public Dictionary<ApiObjectIdentifier, HashSet<ValueHash>> Extern { get; }

        internal void AddOperationData(IApiObject source, ApiObjectData objectData)
        {
            lock (_locker)
            {
                // Sources go into a set, so a repeated source is kept once while each of its data
                // entries is still appended.
                _sources.Add(source);
                _objectDatas.Add(objectData);
            }
        }

        public void Run()
        {
            _proxyClient.RunWideOperation(this);
        }
    }
}
