/*
 * Serves as the B-tree key for CoreIndex: a list of members paired with a list of values. Two keys
 * are compared member by member, in order, with a comparison chosen by the kind of member and its
 * data type. The first member that differs decides the result.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Index
{
    internal readonly struct CoreIndexValues : IComparable<CoreIndexValues>
	{
		#region fields

		private readonly IReadOnlyList<IRunTimeClassifierMember> _members;
		private readonly IReadOnlyList<object> _values;
		#endregion

		#region constructors
		public CoreIndexValues(CoreIndex coreIndex, IReadOnlyList<object> values)
		{
            _members = coreIndex.RunTimeIndex.Members;
            _values = values;
        }

		/// <summary>
		/// Used for range queries, where the caller supplies the member list directly.
		/// </summary>
		public CoreIndexValues(IReadOnlyList<IRunTimeClassifierMember> members, IReadOnlyList<object> values)
		{
			_members = members;
			_values = values;
		}
		#endregion

		#region IComparable<CoreIndexValues>

		public int CompareTo(CoreIndexValues other)
		{
            // Only this key's member list drives the loop; the other key's members are ignored.
            // Both value lists must hold at least _members.Count entries. For example, members
            // (Integer, String) with values (3, "a") against (3, "b"): the Integer step gives 0,
            // and the ordinal String step gives a negative number, which is returned.
            for (int i = 0; i < _members.Count; i++)
            {
				var member = _members[i];
                var value = _values[i];
                var otherValue = other._values[i];
				int result;
				switch (member)
				{
					case IRunTimePrimitiveAttribute primitiveAttribute:
						switch (primitiveAttribute.DataType)
						{
							case RunTimePrimitiveDataType.Integer:
								// An unboxing cast needs the exact boxed type, so a boxed long in
								// an Integer member throws InvalidCastException.
								result = ((int)value).CompareTo((int)otherValue);
								break;
							case RunTimePrimitiveDataType.Double:
								result = ((double)value).CompareTo((double)otherValue);
								break;
							case RunTimePrimitiveDataType.String:
								// An ordinal comparison orders by char code and ranks a null
								// string before any non-null one.
								result = string.Compare((string)value, (string)otherValue,
									StringComparison.Ordinal);
								break;
							case RunTimePrimitiveDataType.Boolean:
								result = ((bool)value).CompareTo((bool)otherValue);
								break;
							case RunTimePrimitiveDataType.Rtf:
								result = string.Compare((string)value, (string)otherValue,
									StringComparison.Ordinal);
								break;
							case RunTimePrimitiveDataType.DateTime:
								result = ((DateTime)value).CompareTo((DateTime)otherValue);
								break;
							case RunTimePrimitiveDataType.Image:
							case RunTimePrimitiveDataType.Binary:
								// Image and Binary values have no ordering, so a key containing
								// them cannot be compared.
								throw new ArgumentOutOfRangeException(nameof(primitiveAttribute.DataType));
							case RunTimePrimitiveDataType.Guid:
								result = ((Guid)value).CompareTo((Guid)otherValue);
								break;
							case RunTimePrimitiveDataType.Long:
								result = ((long)value).CompareTo((long)otherValue);
								break;
							default:
								throw new ArgumentOutOfRangeException(nameof(primitiveAttribute.DataType));
						}

						break;
					case IRunTimeEnumeratedAttribute _:
						// Enumerated values are unboxed and compared as int.
						result = ((int) value).CompareTo((int) otherValue);
						break;
					case IRunTimeRole role when !role.IsMultiple:
						// A single-valued role is compared by its target's identifier.
						result = ((CoreObjectIdentifier)value).CompareTo((CoreObjectIdentifier)otherValue);
                        break;
					case IRunTimeRole _:
						// по идее не должно быть такого случая
						throw new ArgumentOutOfRangeException(nameof(member));
					default:
						throw new ArgumentOutOfRangeException(nameof(member));

				}

				if (result != 0)
				{
					return result;
				}
			}

            // All members equal gives 0.
            return 0;
		}
		#endregion
	}
}
