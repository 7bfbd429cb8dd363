/*
 * Immutable record of one model message: its type, its text, and the element it refers to, which
 * is set once in the constructor and never changes.
 */
using System;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class ModelMessage : IModelMessage
    {
        #region IModelMessage Members

        public ModelMessageType Type { get; }

        public string Message { get; }

        public IModelElement ModelElement { get; }

        #endregion

        public ModelMessage(ModelMessageType type, string message, IModelElement modelElement)
        {
            Type = type;
            Message = message;
            ModelElement = modelElement;
        }
    }
}
