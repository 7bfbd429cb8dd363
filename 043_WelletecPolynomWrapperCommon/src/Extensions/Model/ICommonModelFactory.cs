using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Фабрика часто используемых объектов.
    /// </summary>
    public interface ICommonModelFactory : IModelObjectsFactory
    {
        /// <summary>
        /// Создать строковый атрибут.
        /// </summary>
        IStringAttribute CreateStringAttribute(IStringAttributeData data);
        /// <summary>
        /// Создать персистентную подписку.
        /// </summary>
        IPersistentSubscription CreatePersistentSubscription(IPersistentSubscriptionData data);

        /// <summary>
        /// Создать нумератор.
        /// </summary>
        INumerator CreateNumerator(INumeratorData data);

        /// <summary>
        /// Создать персистенчный публикатор.
        /// </summary>
        IPersistentPublisherBehavior CreatePersistentPublisherBehavior(IPersistentPublisher publisher);

        /// <summary>
        /// Создать  поведение для объекта, имеющего строковые атрибуты.
        /// </summary>
        IStringAttributeOwnerBehavior CreateStringAttributeOwnerBehavior(IStringAttributeOwner owner);

        /// <summary>
        /// Создать поведение для объекта, имеющего код.
        /// </summary>
        ICodeableApiObjectBehavior CreateAbleToHaveCodeBehavior(ICodeableApiObject codeableApiObject);

        /// <summary>
        /// Создать поведение для объекта, имеющего абсолютный код.
        /// </summary>
        IAbsoluteCodeableApiObjectBehavior CreateAbleToHaveAbsoluteCodeBehavior();

        /// <summary>
        /// Создать поведение для объекта, имеющего геопривязку.
        /// </summary>
        ILocateableApiObjectBehavior CreateLocateableApiObjectBehavior(ILocateableApiObject locateableApiObject);
    }
}
