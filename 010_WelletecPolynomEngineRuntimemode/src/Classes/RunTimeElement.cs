using System;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Абстрактный класс элемента времени исполнения.
    /// </summary>
    internal abstract class RunTimeElement : IRunTimeElement
    {
        #region Fields

        private readonly Guid _id;

        #endregion

        #region ctor

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Создает новый экземпляр элемента времени исполнения.
        /// </summary>
        /// <param name="owner">Владелец элемента времени исполнения.</param>
        /// <param name="name">Имя элемента.</param>
        protected RunTimeElement(IRunTimeElement owner, string name)
        {
            Owner = owner;
            Name = name;
        }

        /// <summary>
        /// Создает новый экземпляр элемента времени исполнения.
        /// </summary>
        /// <param name="source">Исходный элемент времени исполнения.</param>
        protected RunTimeElement(IRunTimeElement source)
        {
            // Copies identity from another runtime element, which becomes the owner of this one.
            Visibility = source.Visibility;
            Owner = source;
            Id = source.Id;
            Name = source.Name;
            IsExternal = source.IsExternal;
        }

        /// <summary>
        /// Создает новый экземпляр элемента времени исполнения.
        /// </summary>
        /// <param name="owner">Владелец элемента времени исполнения.</param>
        /// <param name="source">Описание элемента в метамодели.</param>
        protected RunTimeElement(IRunTimeElement owner, IModelElement source)
        {
            if (source is IPackageableElement packageableElement)
            {
                Visibility = packageableElement.Visibility;
            }

            Owner = owner;
            Id = source.Id;
            Name = source.Name;
            // An element counts as external only when the IsExternal stereotype is attached to its
            // source.
            IsExternal = source.GetStereoTypeInstance(typeof(IsExternal)) != null ? true : false;

        }

        #endregion

        #region Properties

        /// <summary>
        /// Уникальный идентификатор элемента времени исполнения.
        /// </summary>
        public Guid Id
        {
            get => _id;
            // Setting the id also refreshes the derived short class id, so subclasses overriding
            // UpdateShortClassId see the id already set.
            protected init
            {
                _id = value;
                UpdateShortClassId();
            }
        }

        /// <summary>
        /// Called from the Id initializer, possibly before the subclass constructor body runs, so
        /// overrides must not rely on subclass fields set there.
        /// </summary>
        protected virtual void UpdateShortClassId() { }

        /// <summary>
        /// Динамический идентификатор объекта (memory model object identifier).
        /// </summary>
        public int ObjectId { get; }

        /// <summary>
        /// -1 is the value for elements that define no type id.
        /// </summary>
        public virtual short TypeId => -1;

        /// <summary>
        /// Имя элемента.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Полное имя элемента.
        /// </summary>
        public string FullName { get; protected set; }

        /// <summary>
        /// Владелец элемента.
        /// </summary>
        public IRunTimeElement Owner { get; }

        /// <summary>
        /// Признак расширения времени исполнения.
        /// </summary>
        public bool IsExternal { get; }

        /// <summary>
        /// Область видимости элемента. 
        /// </summary>
        public VisibilityKind Visibility { get; protected set; }

        #endregion
    }
}
