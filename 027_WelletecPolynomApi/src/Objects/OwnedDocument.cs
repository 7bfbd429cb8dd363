/*
 * OwnedDocument pairs a document with its owner as two read-only references. Each getter resolves
 * through RequestData against a backing field that SetValue fills by metadata index.
 */
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api.DataContract.Objects;


namespace Welletec.Polynom.Api.Objects
{
    internal class OwnedDocument : ApiObject, IOwnedDocument
    {
        
        
        private IDocument _document;
        
        private IDocumentOwner _documentOwner;
        
        public OwnedDocument(ApiObjectMeta apiObjectMeta, int objectId) : 
                base(apiObjectMeta, objectId)
        {
        }
        
        public IDocument Document
        {
            get
            {
                return RequestData<IDocument>(Meta.Meta.OwnedDocument.Document, ref this._document);
            }
        }
        
        public IDocumentOwner DocumentOwner
        {
            get
            {
                return RequestData<IDocumentOwner>(Meta.Meta.OwnedDocument.DocumentOwner, ref this._documentOwner);
            }
        }

        /// <summary>
        /// base.SetValue gets the first claim on every index. A null value is stored as it is,
        /// because the interface casts accept null. Unknown indices return false, and no GetValue
        /// override reports either reference.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.Meta.OwnedDocument.Document.Match(index))
            {
                this._document = ((IDocument)(value));
                return true;
            }

            if (Meta.Meta.OwnedDocument.DocumentOwner.Match(index))
            {
                this._documentOwner = ((IDocumentOwner)(value));
                return true;
            }

            return false;
        }
    }
}
