using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents
{
    /// 
    ///     Объект, владеющий документом.
    /// 
    public interface IOwnedDocument : IModelObject, IDeleteable, IObjectWithCalculatableRight
    {
        /// 
        ///     Данные объекта, владеющего документом.
        /// 
        IOwnedDocumentData Data { get; }

        /// 
        ///     Документ, владеемый объектом.
        /// 
        IDocument Document { get; set; }

        /// 
        ///     Владелец документа.
        /// 
        IDocumentOwner DocumentOwner { get; set; }
    }
}
