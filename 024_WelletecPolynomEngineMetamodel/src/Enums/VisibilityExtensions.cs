
/*
 * Translates UML visibility strings to VisibilityKind and back; parsing falls back to a default,
 * while writing accepts only four values.
 */
namespace Welletec.Polynom.Engine.Metamodel.Enums
{
	public static class VisibilityExtensions
	{
		private const string UmlPublic = "public";
		private const string UmlProtected = "protected";
		private const string UmlPrivate = "private";
		private const string UmlPackage = "package";

		public static VisibilityKind ToVisibilityKind(this string umlVisibility)	
		{
			switch (umlVisibility)
			{
				case UmlPublic:
					return VisibilityKind.Public;
				case UmlProtected:
					return VisibilityKind.Protected;
				case UmlPrivate:
					return VisibilityKind.Private;
				case UmlPackage:
					return VisibilityKind.Package;
			}

			// Unrecognised strings, null and differently cased values such as "Public" all parse
			// as Public.
			return VisibilityKind.Public;
		}

		public static string ToUmlVisibility(this VisibilityKind visibility) 
		{
			switch (visibility)
			{
				case VisibilityKind.Public:
					return UmlPublic;
				case VisibilityKind.Protected:
					return UmlProtected;
				case VisibilityKind.Private:
					return UmlPrivate;
				case VisibilityKind.Package:
					return UmlPackage;
				default:
					// Any enum value outside the four listed cases throws instead of producing a
					// string, so a round trip succeeds only for those four.
					throw new InvalidOperation("UnknownVisibility");
			}
		}
	}
}
