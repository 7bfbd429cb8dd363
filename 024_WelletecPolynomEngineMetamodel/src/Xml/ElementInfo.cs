/*
 * Reads the common attributes of the reader's current element: a required Guid id, an optional
 * name, a visibility that defaults to Public, and a comma-separated stereotype list.
 */
using System;
using System.Xml;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Resources;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	internal struct ElementInfo
	{
		public Guid Id;
		public readonly string Name;
		public readonly VisibilityKind Visibility;
		public readonly string[] AppliedStereotypes;
		
		public ElementInfo(XmlReader rd)
		{
			var id = rd["id"];
			// A missing, empty or unparsable id throws ArgumentException with the id text in its
			// message.
			if (String.IsNullOrEmpty(id) || !Guid.TryParse(id, out var guid))
				throw new ArgumentException(String.Format(ErrorStrings.InvalidElementId, id));
			
			Id = guid;
			Name = rd["name"];

			var visibility = rd["visibility"];
			Visibility = String.IsNullOrEmpty(visibility) 
				             ? XmlModelFormat.AttrVisibilityDefVal 
				             : visibility.ToVisibilityKind();

			// Stays null rather than an empty array when the attribute is absent or empty; "A,B"
			// yields two entries.
			AppliedStereotypes = null;
			var stereotypes = rd["stereotypes"];
			if (!String.IsNullOrEmpty(stereotypes))
				AppliedStereotypes = stereotypes.Split(XmlModelFormat.StringsSeparator.ToCharArray());
		}
	}
}
