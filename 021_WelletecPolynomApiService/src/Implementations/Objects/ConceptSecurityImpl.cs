namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Meta = Welletec.Polynom.Api.Metadata.Meta;
    #region Класс secu.объекта

    /// <summary>
    /// Класс secu.объекта.
    /// </summary>
    /// <threadsafety instance="false"/>
    internal class ConceptSecurityImpl : ModelObjectImpl
    {
        /// <summary>
        /// Безопасность концепции структуры.
        /// </summary>
        public IStructureConceptSecurity Security { get; }

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="objectManager">Менеджер.</param>
        /// <param name="security">Безопасность концепции структуры.</param>
        protected ConceptSecurityImpl(ObjectManager objectManager, IStructureConceptSecurity security)
            : base(objectManager, Meta.Meta.StructureConceptSecurity, objectManager.FullMdmFactory.Create(security), true)
        {
            // The security object is kept typed here; the base class receives it as a general
            // model object.
            Security = security;
        }

        /// <inheritdoc />
        protected override bool GetValue(byte index, out object? value)
        {
            //Попытаться вызвать общий метод
            if (base.GetValue(index, out value)) 
                return true;
            //Реализовать какое свойство соответствует объекту
            if (Meta.Meta.StructureConceptSecurity.Concept.Match(index))
            {
                // The base class is asked first, so a shared attribute index is handled there
                // before the security-specific properties.
                value = ObjectManager.GetApiObjectData(Security.SecurityConcept);
                return true;
            }
            // The structure security is converted through the object manager like the concept
            // above; an unmatched index leaves value as set by the base call.
            if (Meta.Meta.StructureConceptSecurity.StructureSecurity.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Security.StructureSecurity);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Получить коллекцию.
        /// </summary>
        /// <param name="operationImpl">Реализация выполняемой операции.</param>
        /// <param name="index">Индекс коллекции.</param>
        /// <param name="collectionId">Идентификатор создаваемой коллекции.</param>
        /// <returns>Возвращает <see langword="true"/>, если операция выполнена и результат сохранен; иначе - <see langword="false"/>.</returns>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            //Попытаться вызвать общий метод
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;
            //Найти какое свойство соответствует объекту
            if (Meta.Meta.StructureConceptSecurity.Rights.Match(index))
                return new StructureConceptRightCollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Security.Rights, collectionId).IsAlive();
            // Only Rights is a member collection of this type; other indices that the base does
            // not handle report false.
            return false;
        }
    }
    #endregion
}
