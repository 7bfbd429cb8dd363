using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Встроенный тип данных - один из примитивных типов моделирования.
    /// </summary>
    [Smobj("em2Sk", "PrimitiveDataType")]
    class PrimitiveDataType : DataType, IPrimitiveDataType
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PrimitiveDataType"/>.
        /// </summary>
        /// <param name="model">Модель, в которой создан примитивный тип.</param>
        /// <param name="name">Имя примитивного типа.</param>
        /// <param name="type">Тип примитивного типа.</param>
        /// <param name="guid">Идентификатор примитивного типа.</param>
        public PrimitiveDataType(IModel model, String name, ClassifierType type, Guid guid)
            : base(model, guid, name, type, ElementKind.None)
        {
        }

        /// <summary>
        /// Удалить объект.
        /// </summary>
        [Smcommand("emyBI", "DeletePrimitiveDataType", "xgjaS")]
        public override void Delete()
        {
            // Primitive types are built into the model, so deleting one is always refused with an
            // exception.
            throw new InvalidOperation(ErrorStrings.CantDeletePrimitiveClass);
        }
    }
}
