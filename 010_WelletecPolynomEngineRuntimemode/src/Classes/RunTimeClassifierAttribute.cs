using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Абстрактный класс атрибута классификатора времени исполнения.
    /// </summary>
    internal abstract class RunTimeClassifierAttribute : RunTimeAttribute, IRunTimeClassifierAttribute
    {
        /// <summary>
        /// Создает новый экземпляр атрибута классификатора времени исполнения.
        /// </summary>
        /// <param name="owner">Владелец атрибута класса времени исполнения.</param>
        /// <param name="source">Описание атрибута в метамодели.</param>
        protected RunTimeClassifierAttribute(IRunTimeClassifier owner, IClassAttribute source) : base(owner, source)
        {
            // The type of the attribute is looked up by id in the factory registry, so its
            // classifier must already be registered before this attribute is built; the lookup
            // result is stored as is.
            Classifier = RunTimeModelManagerFactory.GetRunTimeClassifier(source.TypeClassifier.Id);
        }

        /// <summary>
        /// Атрибутивный классификатор.
        /// </summary>
        public IRunTimeClassifier Classifier { get; protected set; }
    }
}
