using System;

using Welletec.Measurements.DataModels;

namespace Welletec.Measurements
{
    /// <summary>
    /// Атрибут объекта измерения.
    /// </summary>
    public sealed class Attribute
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="data"><see cref="AttributeDto"/></param>
        /// <param name="owner">Владелец данного атрибута.</param>
        internal Attribute(AttributeDto data, IEntity owner)
        {
            // Only the reference to data is used, so a null DTO throws NullReferenceException.
            Owner = owner;

            Name = data.Name;
            DisplayName = data.DisplayName;
            Value = data.Value;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="name">Наименование атрибута, используемое в формулах.</param>
        /// <param name="displayName">Наименование атрибута для вывода пользователю.</param>
        /// <param name="value">Значение атрибута.</param>
        /// <param name="owner">Владелец данного атрибута.</param>
        internal Attribute(string name, string displayName, string value, IEntity owner)
        {
            // No name validation happens here. AttributeCollection checks names only when loading
            // from DTOs.
            Owner = owner;

            Name = name;
            DisplayName = displayName;
            Value = value;
        }
        /// <summary>
        /// Получает наименование атрибута для вывода пользователю.
        /// </summary>
        public string DisplayName { get; }
        /// <summary>
        /// Получает наименование атрибута, используемое в формулах.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Получает владельца данного атрибута.
        /// </summary>
        public IEntity Owner { get; }
        /// <summary>
        /// Получает значение атрибута.
        /// </summary>
        public string Value { get; }
    }
}
