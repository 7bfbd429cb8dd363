/*
 * Abstract data-type classifier that adds no behaviour and passes every constructor argument
 * unchanged to TypeClassifier.
 */
using System;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal abstract class DataType : TypeClassifier, IDataType
    {
        protected DataType(IModel model, Guid id, string name, ClassifierType type, ElementKind kind)
            : base(model, id, name, type, kind)
        { }
    }
}
