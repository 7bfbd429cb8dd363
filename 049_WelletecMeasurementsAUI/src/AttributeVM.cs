/*
 * Wraps one named attribute with a display label and a string value, built from a bare name, from
 * another instance, or from an XML element. When no label is supplied, four known names map to
 * resource strings and any other name serves as its own label. Name is fixed once built, while
 * DisplayName and Value change through SetField.
 */
using System;
using System.Xml.Linq;
using Welletec.Collections;

namespace Welletec.Measurements.AUI
{
	public class AttributeVM : ObservableObject
	{
		private string _DisplayName;
		private string _Value;

		public AttributeVM(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				// An empty name is rejected with the same exception as null.
				throw new ArgumentNullException(nameof(name));
			}

			Name = name;
			// Value starts as an empty string, so readers never see null from a freshly named
			// attribute.
			_Value = string.Empty;
			switch (Name)
			{
				case "OKEICode":
					_DisplayName = Resources.OKEICode;
					break;

				case "OKEIIntDesignation":
					_DisplayName = Resources.OKEIInternationalDesignation;
					break;

				case "LetterCode":
					_DisplayName = Resources.NationalLetterDesignation;
					break;

				case "IntLetterCode":
					_DisplayName = Resources.InternationalLetterDesignation;
					break;

				default:
					_DisplayName = Name;
					break;
			}
		}

		public AttributeVM(AttributeVM attr)
		{
			if (attr == null)
			{
				throw new ArgumentNullException(nameof(attr));
			}

			Name = attr.Name;
			// Unlike the other constructors, the copy writes through the property setters rather
			// than the fields.
			DisplayName = attr.DisplayName;
			Value = attr.Value;
		}

		internal AttributeVM(XElement attr)
		{
			if (attr == null)
			{
				throw new ArgumentNullException(nameof(attr));
			}

			var nameAttr = attr.Attribute("name");
			// A missing "name" attribute gives an empty Name instead of throwing, unlike the
			// string constructor.
			Name = nameAttr != null ? nameAttr.Value : string.Empty;

			var displayNameAttr = attr.Attribute("displayName");
			_DisplayName = displayNameAttr != null ? displayNameAttr.Value : string.Empty;
			// A displayName that is absent or empty falls back to the same name mapping as the
			// string constructor; for example, name "LetterCode" with displayName="" gets
			// Resources.NationalLetterDesignation.
			if (string.IsNullOrEmpty(_DisplayName))
			{
				switch (Name)
				{
					case "OKEICode":
						_DisplayName = Resources.OKEICode;
						break;

					case "OKEIIntDesignation":
						_DisplayName = Resources.OKEIInternationalDesignation;
						break;

					case "LetterCode":
						_DisplayName = Resources.NationalLetterDesignation;
						break;

					case "IntLetterCode":
						_DisplayName = Resources.InternationalLetterDesignation;
						break;

					default:
						_DisplayName = Name;
						break;
				}
			}
			// Value comes from the element's text content (XElement.Value joins all descendant
			// text), not from an attribute.
			_Value = attr.Value;
		}

		public string DisplayName
		{
			get => _DisplayName;
			set => SetField(ref _DisplayName, value);
		}

		public string Name { get; }

		public string Value
		{
			get => _Value;
			set => SetField(ref _Value, value);
		}
	}
}
