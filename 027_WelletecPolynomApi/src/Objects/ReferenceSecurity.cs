using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Класс настроек прав доступа к справочнику.
    /// </summary>
    internal class ReferenceSecurity : ApiObject, IReferenceSecurity
    {
        /// <summary>
        /// Rights are loaded lazily; Reference and the edit flag are instead filled by SetValue or
        /// RequestData.
        /// </summary>
        private ManagedApiCollection _rights;
        private IReference _reference;
        private bool _currentUserCanEditReferenceStructure;

        public ReferenceSecurity(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Настройка прав доступа к справочнику.
        /// </summary>
        public IApiReadOnlyCollection<IReferenceRight> Rights
        {
            get { return EnsureManagedCollection<IReferenceRight>(Meta.ReferenceSecurity.Rights, ref _rights); }
        }

        /// <summary>
        /// Справочник.
        /// </summary>
        public IReference Reference
        {
            get { return RequestData(Meta.ReferenceSecurity.Reference, ref _reference); }
        }

        /// <summary>
        /// Имеет ли текущий пользователь права на редактирование структуры справочника.
        /// </summary>
        public bool CurrentUserCanEditReferenceStructure
        {
            // RequestData cannot tell a cached false from a value never loaded by looking at the
            // bool field alone, so loaded state is tracked outside this class.
            get { return RequestData(Meta.ReferenceSecurity.CurrentUserCanEditReferenceStructure, ref _currentUserCanEditReferenceStructure); }
        }

        /// <summary>
        /// Создаёт право доступа для субъекта (пользователя или пользовательской группы) для работы с данным справочником.
        /// </summary>
        /// <param name="subject">Субъект (пользователь или пользовательская группа), для которого создается право</param>
        /// <returns>Поименованная асинхронная операция создания права</returns>
        public IAsyncOperation<IReferenceRight> AddRightAsync(ISecurityAccessSubject subject)
        {
            // The call is forwarded to the server through ProxyClient; the returned operation
            // completes there, so Rights may not reflect the new right yet.
            return ProxyClient.Execute<IAsyncOperation<IReferenceRight>, IReferenceSecurity>(this, Meta.ReferenceSecurity.AddRightAsyncBySubject, subject);
        }

        /// <summary>
        /// Удаляет право доступа с заданным субъектом.
        /// </summary>
        /// <param name="subject">Субъект (пользователь или пользовательская группа), для которого удаляется право 
        /// </param>
        /// <returns>Поименованная асинхронная операция удаления права</returns>
        public IAsyncOperation RemoveRightAsync(ISecurityAccessSubject subject)
        {
            // Removal goes by subject, not by right object, so the caller needs no loaded right to
            // remove it.
            return ProxyClient.Execute<IAsyncOperation, IReferenceSecurity>(this, Meta.ReferenceSecurity.RemoveRightAsyncBySubject, subject);
        }

        /// <summary>
        /// Rights is absent here because managed collections are not set through SetValue.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.ReferenceSecurity.Reference.Match(index))
            {
                _reference = (IReference)value;
                return true;
            }
            if (Meta.ReferenceSecurity.CurrentUserCanEditReferenceStructure.Match(index))
            {
                // The unboxing cast requires a boxed bool; any other type throws.
                _currentUserCanEditReferenceStructure = (bool)value;
                return true;
            }

            return false;
        }
    }
}
