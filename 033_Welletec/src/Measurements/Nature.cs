using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Measurements.DataModels;

namespace Welletec.Measurements
{
    /// <summary>
    /// Представляет природу величины.
    /// </summary>
    public sealed class Nature : IEntity
    {
        /// <summary>
        /// Создаёт новый экземпляр <see cref="Nature"/> и инициализирует его свойства переданными значениями.
        /// </summary>
        /// <param name="data">Данные для инициализации свойств экземпляра.</param>
        /// <param name="owner">Объект, содержащий текущую природу, либо пустая ссылка.</param>
        internal Nature(NatureDto data, Nature owner)
        {
            Owner = owner;
            Id = data.Id;
            Name = data.Name;
            Description = data.Description;
            // Units are built with this nature as their owner, so each Unit.Nature points back
            // here and Convert can look up sibling units through it.
            _Units = new UnitCollection(data.Units.Select(item => new Unit(item, this)));
            // A missing list of nested natures yields an empty collection, so Natures is never
            // null; nested natures get this nature as their owner.
            Natures = new NatureCollection(data.Natures?.Select(item => new Nature(item, this)) ?? new List<Nature>());
            Attributes = new AttributeCollection(data.Attributes, this);
            // Only a top-level nature picks a basic unit; a nested nature leaves the field null
            // and reads BasicUnit from its owner.
            if (owner is null)
            {
                // Throws if a top-level nature has no unit marked basic, so input data must supply
                // one.
                _BasicUnit = _Units.First(static item => item.IsBasic);
            }
        }

        /// <summary>
        /// Идентификатор природы величины.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Имя природы величины.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Описание природы величины.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Коллекция атрибутов природы величины.
        /// </summary>
        public AttributeCollection Attributes { get; }

        /// <summary>
        /// Базовая единица измерения природы величины.
        /// </summary>
        public Unit BasicUnit => Owner is not null ? Owner.BasicUnit : _BasicUnit;
        /// <summary>
        /// Set only for top-level natures.
        /// </summary>
        private readonly Unit _BasicUnit;

        /// <summary>
        /// Коллекция вложенных природ величин.
        /// </summary>
        public NatureCollection Natures { get; }

        /// <summary>
        /// Объект-владелец, содержащий текущую природу, либо пустая ссылка.
        /// </summary>
        public Nature Owner { get; }

        /// <summary>
        /// Коллекция единиц измерений природы величин.
        /// </summary>
        public UnitCollection Units => Owner is not null ? Owner.Units : _Units;
        /// <summary>
        /// Nested natures still hold their own collection here, but the Units property hands out
        /// the owner's.
        /// </summary>
        private readonly UnitCollection _Units;

        /// <summary>
        /// Метод введён для поддержки старого COM API. Не должен использоваться напрямую!.
        /// </summary>
        [Obsolete(@"Метод введён для поддержки старого COM API. Не должен использоваться напрямую!.")]
        internal static Nature CreateDummy()
        {
            // Each call makes a fresh "V"-prefixed identifier from a new GUID, so two dummies
            // never share an Id.
            var data = new NatureDto
            {
                Id = "V" + Guid.NewGuid().ToString("N").ToUpper(),
                Name = String.Empty,
                Description = String.Empty,
            };
            // The single unit is marked basic, so BasicUnit finds it here.
            var unitdata = new UnitDto
            {
                Id = "V" + Guid.NewGuid().ToString("N").ToUpper(),
                Name = String.Empty,
                Description = String.Empty,
                Designation = String.Empty,
                FromBasicFactor = 0.0,
                IsBasic = true,
                FromBasicFormula = String.Empty,
                ToBasicFormula = String.Empty,
            };
            // A zero factor and empty formulas are stored as given for this unit.
            data.Units.Add(unitdata);
            return new Nature(data, null);
        }
    }
}
