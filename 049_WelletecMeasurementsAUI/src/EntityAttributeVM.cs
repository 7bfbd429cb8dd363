/*
 * Ties an attribute to the EntityVM that holds it; each constructor mirrors a base constructor and
 * records an owner that can't change afterwards.
 */
using System;
using System.Xml.Linq;

namespace Welletec.Measurements.AUI
{
	public class EntityAttributeVM : AttributeVM
	{
		public EntityAttributeVM(string name, EntityVM owner) : base(name)
		{
			if (owner == null)
			{
				throw new ArgumentNullException(nameof(owner));
			}

			Owner = owner;
		}

		public EntityAttributeVM(AttributeVM attr, EntityVM owner)
			: base(attr)
		{
			if (owner == null)
			{
				throw new ArgumentNullException(nameof(owner));
			}

			Owner = owner;
		}

		public EntityAttributeVM(EntityAttributeVM attr)
			: base(attr)
		{
			// A null attr is rejected by the base copy constructor before this line runs, and the
			// copy shares the source's owner.
			Owner = attr.Owner;
		}

		internal EntityAttributeVM(XElement attr, EntityVM owner)
			: base(attr)
		{
			if (owner == null)
			{
				throw new ArgumentNullException(nameof(owner));
			}

			Owner = owner;
		}

		public EntityVM Owner { get; }
	}
}
