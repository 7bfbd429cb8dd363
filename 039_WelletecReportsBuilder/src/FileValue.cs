/*
 * Holds a file identifier as a Guid, where Guid.Empty means empty. The constructor calls Clear, so
 * a new instance starts empty, and Clone copies the identifier into a fresh instance.
 */
using System;
using System.Globalization;

using Welletec.ComplexValues;
using Welletec.Data;

namespace Welletec.Reports.Builder
{
	/// <summary>
	/// Represents a link to extended file information.
	/// </summary>
	public sealed class FileValue : ComplexValue, ICloneable, IEquatable<FileValue>
	{
		public FileValue()
		{
			Clear();
		}

		/// <summary>
		/// Gets or sets the identifier of the file.
		/// </summary>
		public Guid LinkedFileId { get; set; }

		/// <inheritdoc/>
		public override bool IsEmpty => LinkedFileId == Guid.Empty;

		/// <inheritdoc/>
		public override void Clear()
		{
			LinkedFileId = Guid.Empty;
		}

		/// <summary>
		/// Создает копию объекта <see cref="FileValue"/>.
		/// </summary>
		/// <returns>Копия объекта.</returns>
		public FileValue Clone()
		{
			return new FileValue
			{
				LinkedFileId = LinkedFileId
			};
		}

		/// <inheritdoc/>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <inheritdoc/>
		public override bool Compare(object value, ComparisonMethod method)
		{
			if (value == null)
			{
				return false;
			}

			Guid value2;
			// Accepts another FileValue or a bare Guid. Any other argument, including null,
			// returns false even for NotEquals, and only Equals and NotEquals are supported.
			if (value is FileValue file)
			{
				value2 = file.LinkedFileId;
			}
			else if (value is Guid guid)
			{
				value2 = guid;
			}
			else
			{
				return false;
			}

			return method switch
			{
				ComparisonMethod.Equals => this.LinkedFileId.Equals(value2),
				ComparisonMethod.NotEquals => !this.LinkedFileId.Equals(value2),
				_ => throw new UnsupportedComparisonMethodException(method),
			};
		}

		/// <inheritdoc/>
		public override byte[] ToByteArray()
		{
			// Gives 16 bytes, the length ConvertToGuid accepts back.
			return LinkedFileId.ToByteArray();
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return ToString(string.Empty, CultureInfo.CurrentUICulture);
		}

		/// <inheritdoc/>
		public override string ToString(string format, IFormatProvider formatProvider)
		{
			// The format is ignored; the identifier is always written as 32 hex digits without
			// hyphens.
			return LinkedFileId.ToString("N", formatProvider);
		}

		/// <inheritdoc/>
		public bool Equals(FileValue other)
		{
			return Compare(other, ComparisonMethod.Equals);
		}
	}
}
