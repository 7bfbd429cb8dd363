/*
 * Numerator exposes a remote numerator object. Each property getter hands its metadata key and
 * backing field to RequestData, and setters for the two writable values go through SendData.
 * ResetCounter is sent as a remote call through ProxyClient. The backing fields are the shared
 * state: SetValue fills them when values arrive by metadata index, and GetValue reads back only
 * the two writable ones.
 */
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api.DataContract.Objects;


namespace Welletec.Polynom.Api.Objects
{
    internal class Numerator : ApiObject, INumerator
    {
        
        
        /// <summary>
        /// The backing fields below are passed by ref to RequestData or SendData and are written
        /// directly by SetValue, so each must keep the exact type its metadata entry carries.
        /// </summary>
        private INumeratorOwner _owner;
        
        private ulong _counter;
        
        private ulong _counterStartNumber;
        
        private string _numberTemplate;
        
        public Numerator(ApiObjectMeta apiObjectMeta, int objectId) : 
                base(apiObjectMeta, objectId)
        {
        }

        public INumeratorOwner Owner
        {
            get
            {
                return RequestData<INumeratorOwner>(Meta.Meta.Numerator.Owner, ref this._owner);
            }
        }

        public ulong Counter
        {
            get
            {
                return RequestData<ulong>(Meta.Meta.Numerator.Counter, ref this._counter);
            }
        }

        public ulong CounterStartNumber
        {
            get
            {
                return RequestData<ulong>(Meta.Meta.Numerator.CounterStartNumber, ref this._counterStartNumber);
            }
            set
            {
                SendData<ulong>(Meta.Meta.Numerator.CounterStartNumber, ref this._counterStartNumber, value);
            }
        }

        public string NumberTemplate
        {
            get
            {
                return RequestData<string>(Meta.Meta.Numerator.NumberTemplate, ref this._numberTemplate);
            }
            set
            {
                SendData<string>(Meta.Meta.Numerator.NumberTemplate, ref this._numberTemplate, value);
            }
        }

        /// <summary>
        /// The reset runs as a remote call with no arguments, and this method does not change
        /// _counter itself, so the local field keeps its old value until SetValue writes a new one.
        /// </summary>
        public void ResetCounter()
        {
            ProxyClient.Execute<INumerator>(this, Meta.Meta.Numerator.ResetCounter);
        }

        /// <summary>
        /// The base class gets the first chance at the index, and the fields here are matched only
        /// if it declines. The casts unbox exactly, so a boxed long for Counter or
        /// CounterStartNumber would throw InvalidCastException rather than convert. An unknown
        /// index returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.Meta.Numerator.Owner.Match(index))
            {
                this._owner = ((INumeratorOwner)(value));
                return true;
            }

            if (Meta.Meta.Numerator.Counter.Match(index))
            {
                this._counter = ((ulong)(value));
                return true;
            }

            if (Meta.Meta.Numerator.CounterStartNumber.Match(index))
            {
                this._counterStartNumber = ((ulong)(value));
                return true;
            }

            if (Meta.Meta.Numerator.NumberTemplate.Match(index))
            {
                this._numberTemplate = ((string)(value));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Answers only for CounterStartNumber and NumberTemplate, the two properties with setters.
        /// Owner and Counter fall through to false, with value as the base call left it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.Meta.Numerator.CounterStartNumber.Match(index))
            {
                value = this._counterStartNumber;
                return true;
            }

            if (Meta.Meta.Numerator.NumberTemplate.Match(index))
            {
                value = this._numberTemplate;
                return true;
            }
            return false;
        }
    }
}
