/*
 * OverlappedAppointedConcept links a concept appointer to an appointed concept and carries a
 * writable disabled flag. The getters resolve through RequestData against backing fields that
 * SetValue fills by metadata index. IsDisabled is the only property with a setter, sent through
 * SendData, and it is the only one GetValue reports.
 */
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api.DataContract.Objects;


namespace Welletec.Polynom.Api.Objects
{
    internal class OverlappedAppointedConcept : ApiObject, IOverlappedAppointedConcept
    {
        
        
        /// <summary>
        /// This is the only writable field and is read back by GetValue. The two references below
        /// are reachable only through their getters and SetValue.
        /// </summary>
        private bool _isDisabled;
        
        private IConceptAppointer _conceptAppointer;
        
        private IAppointedConcept _appointedConcept;
        
        public OverlappedAppointedConcept(ApiObjectMeta apiObjectMeta, int objectId) : 
                base(apiObjectMeta, objectId)
        {
        }
        
        public bool IsDisabled
        {
            get
            {
                return RequestData<bool>(Meta.Meta.OverlappedAppointedConcept.IsDisabled, ref this._isDisabled);
            }
            set
            {
                SendData<bool>(Meta.Meta.OverlappedAppointedConcept.IsDisabled, ref this._isDisabled, value);
            }
        }
        
        public IConceptAppointer ConceptAppointer
        {
            get
            {
                return RequestData<IConceptAppointer>(Meta.Meta.OverlappedAppointedConcept.ConceptAppointer, ref this._conceptAppointer);
            }
        }
        
        public IAppointedConcept AppointedConcept
        {
            get
            {
                return RequestData<IAppointedConcept>(Meta.Meta.OverlappedAppointedConcept.AppointedConcept, ref this._appointedConcept);
            }
        }

        /// <summary>
        /// The base class handles shared indices first. The casts to the two interface types accept
        /// null, whereas a null arriving for IsDisabled fails to unbox and throws
        /// NullReferenceException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.Meta.OverlappedAppointedConcept.IsDisabled.Match(index))
            {
                this._isDisabled = ((bool)(value));
                return true;
            }

            if (Meta.Meta.OverlappedAppointedConcept.ConceptAppointer.Match(index))
            {
                this._conceptAppointer = ((IConceptAppointer)(value));
                return true;
            }

            if (Meta.Meta.OverlappedAppointedConcept.AppointedConcept.Match(index))
            {
                this._appointedConcept = ((IAppointedConcept)(value));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unmatched indices, including the two read-only references, yield false with value as the
        /// base call left it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.Meta.OverlappedAppointedConcept.IsDisabled.Match(index))
            {
                value = this._isDisabled;
                return true;
            }
            return false;
        }
    }
}
