using System;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// An interface: a behaviored classifier realized by classes and extended by sub-interfaces.
    /// </summary>
    internal class Interface : BehavioredClassifier, IInterface
    {
        private readonly ElementCollection<IClass> _classes;

        private readonly SubsettedCollection<IInterface, IClassifier> _subInterfaces;

        public Interface(IModel model, Guid id, string name)
            : base(model, id, name, ClassifierType.Interface, ElementKind.Interface)
        {
            _classes = new ElementCollection<IClass>(model) { ExternalEventsEnabled = true };
            _subInterfaces = new SubsettedCollection<IInterface, IClassifier>(SubClassifiers) { ExternalEventsEnabled = true };
        }

        public IElementCollection<IClass> Classes => _classes;

        public IElementCollection<IInterface> SubInterfaces => _subInterfaces;

        /// <summary>
        /// Track the classes realizing this interface; Class.Realize/Unrealize call these.
        /// </summary>
        public void AppendClass(IClass @class) => _classes.AddElement(@class, -1);

        public void RemoveClass(IClass @class) => _classes.RemoveElement(@class);

        public override void Delete()
        {
            ((Package)Owner).DeleteInterface(this);
        }
    }
}
