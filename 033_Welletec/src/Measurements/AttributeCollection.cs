using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Welletec.Measurements.DataModels;

namespace Welletec.Measurements
{
    /// <summary>
    /// Represents a collection of <see cref="Attribute"/>s in a <see cref="IEntity"/> instance.
    /// </summary>
    public sealed class AttributeCollection : IEnumerable<Attribute>
    {
        /// <summary>
        /// An ordered dictionary of attributes.
        /// </summary>
        private readonly OrderedDictionary _Attributes;
        /// <summary>
        /// An owner of a collection of attributes.
        /// </summary>
        private readonly IEntity _Owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeCollection"/> class.
        /// </summary>
        /// <param name="owner">An owner of the attributes.</param>
        internal AttributeCollection(IEntity owner)
        {
            // OrderedDictionary keeps insertion order for index access and enumeration and gives
            // key lookup at the same time. Its keys are compared case-sensitively.
            _Owner = owner;
            _Attributes = new OrderedDictionary();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeCollection"/> class.
        /// </summary>
        /// <param name="data">One or more <see cref="AttributeDto"/> instances.</param>
        /// <param name="owner">An owner of the attributes.</param>
        internal AttributeCollection(IEnumerable<AttributeDto> data, IEntity owner)
            : this(owner)
        {
            // Attributes with an empty name, a name the regex does not match, or a duplicate name
            // are silently dropped. For a duplicate, the first one wins.
            foreach (var item in data)
            {
                var attribute = new Attribute(item, owner);

                if (!string.IsNullOrEmpty(attribute.Name))
                {
                    // The regex has no anchors, so any name that contains one ASCII letter
                    // anywhere passes, for example "1a-b".
                    if (Globals.AttributeNameRegex.IsMatch(attribute.Name))
                    {
                        if (!_Attributes.Contains(attribute.Name))
                        {
                            _Attributes.Add(attribute.Name, attribute);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes an empty collection without an owner (declared options).
        /// </summary>
        internal AttributeCollection()
            : this((IEntity)null)
        {
        }

        /// <summary>
        /// Initializes a collection of declared attributes from "attribute" elements (name, displayName, default value).
        /// </summary>
        /// <param name="elements">The "attribute" elements.</param>
        internal AttributeCollection(IEnumerable<System.Xml.Linq.XElement> elements)
            : this(elements.Select(item => new AttributeDto
            {
                Name = item.Attribute("name")?.Value ?? string.Empty,
                DisplayName = item.Attribute("displayName")?.Value ?? string.Empty,
                Value = item.Value,
            }), null)
        {
        }

        /// <summary>
        /// Gets the number of attributes.
        /// </summary>
        public int Count { get { return _Attributes.Count; } }

        /// <summary>
        /// Gets a value by index.
        /// </summary>
        /// <param name="index">Index of the value to get.</param>
        /// <returns>A value at the given index.</returns>
        public Attribute this[int index]
        {
            get { return (Attribute)_Attributes[index]; }
        }

        /// <summary>
        /// Gets a value by its name.
        /// </summary>
        /// <param name="name">Name of the value to get.</param>
        /// <returns>
        /// A <see cref="Attribute"/> with the given name if exists in this collection;
        /// otherwise, <see langword="null" />.
        /// </returns>
        public Attribute this[string name]
        {
            get
            {
                // Returns null instead of throwing when the name is missing. A null name throws
                // ArgumentNullException from OrderedDictionary.
                if (!_Attributes.Contains(name))
                {
                    return null;
                }

                return (Attribute)_Attributes[name];
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="AttributeCollection"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{T}"/> for this object.</returns>
        public IEnumerator<Attribute> GetEnumerator()
        {
            return _Attributes.Values.Cast<Attribute>().GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="AttributeCollection"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> for this object.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Attributes.Values.Cast<Attribute>().GetEnumerator();
        }

        /// <summary>
        /// Добавляет в коллекцию атрибут с указанными параметрами.
        /// </summary>
        /// <param name="name">Наименование атрибута, используемое в формулах.</param>
        /// <param name="displayName">Наименование атрибута для вывода пользователю.</param>
        /// <param name="value">Значение атрибута.</param>
        internal void Add(string name, string displayName, string value)
        {
            // Keeps the first attribute for a name and ignores later ones without error, so
            // callers cannot replace a value.
            if (!_Attributes.Contains(name))
            {
                _Attributes.Add(name, new Attribute(name, displayName, value, _Owner));
            }
        }
    }
}
