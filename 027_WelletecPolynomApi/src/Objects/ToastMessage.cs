/*
 * Client-side proxy for a toast message. Each property passes a Meta.ToastMessage descriptor and
 * its backing field by ref to RequestData, and SetValue writes those same fields when an incoming
 * index matches a descriptor. IsPinned is the only writable member: its setter goes through
 * SendData, and GetValue reads back only _isPinned. Delete hands off to DeleteThis from ApiObject.
 */
using Welletec.Polynom.Api.Metadata.Meta;

using System;

namespace Welletec.Polynom.Api.Objects {
    class ToastMessage : ApiObject, IToastMessage {
        string _subject;
        string _body;
        DateTime _dateOfCreation;
        bool _isPinned;
        IToastOwner _owner;
        IToastPublisher _publisher;

        public ToastMessage(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        public string Subject => RequestData(Meta.ToastMessage.Subject, ref _subject);

        public string Body => RequestData(Meta.ToastMessage.Body, ref _body);

        public DateTime DateOfCreation => RequestData(Meta.ToastMessage.DateOfCreation, ref _dateOfCreation);

        /// <summary>
        /// The setter gives SendData the same field by ref that the getter gives RequestData, plus
        /// the new value.
        /// </summary>
        public bool IsPinned { get => RequestData(Meta.ToastMessage.IsPinned, ref _isPinned); set => SendData(Meta.ToastMessage.IsPinned, ref _isPinned, value); }

        public IToastOwner Owner => RequestData(Meta.ToastMessage.Owner, ref _owner);

        public IToastPublisher Publisher => RequestData(Meta.ToastMessage.Publisher, ref _publisher);

        public void Delete() {
            DeleteThis();
        }

        /// <summary>
        /// Base-class indices are tried first, so an ApiObject descriptor wins over a ToastMessage
        /// one that matches the same index. The casts need the exact type: a wrong type throws
        /// InvalidCastException, and a null for DateTime or bool fails to unbox. An index that no
        /// descriptor matches returns false.
        /// </summary>
        protected override bool SetValue(byte index, object value) {
            if (base.SetValue(index, value))
                return true;

            else if (Meta.ToastMessage.Subject.Match(index)) {
                _subject = (string)value;
                return true;
            }

            else if (Meta.ToastMessage.Body.Match(index)) {
                _body = (string)value;
                return true;
            }

            else if (Meta.ToastMessage.DateOfCreation.Match(index)) {
                _dateOfCreation = (DateTime)value;
                return true;
            }

            else if (Meta.ToastMessage.IsPinned.Match(index)) {
                _isPinned = (bool)value;
                return true;
            }

            else if (Meta.ToastMessage.Owner.Match(index)) {
                _owner = (IToastOwner)value;
                return true;
            }

            else if (Meta.ToastMessage.Publisher.Match(index)) {
                _publisher = (IToastPublisher)value;
                return true;
            }

            else
                return false;
        }

        /// <summary>
        /// Apart from the base class, this answers only for IsPinned, the one property with a
        /// setter. Any other index returns false.
        /// </summary>
        protected override bool GetValue(byte index, out object value) {
            if (base.GetValue(index, out value))
                return true;

            else if (Meta.ToastMessage.IsPinned.Match(index)) {
                value = _isPinned;
                return true;
            }

            else
                return false;
        }
    }
}
