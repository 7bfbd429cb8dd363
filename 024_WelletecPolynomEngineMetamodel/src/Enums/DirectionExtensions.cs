/*
 * Converts between UML parameter direction strings and DirectionKind, matching only the exact
 * lower-case strings.
 */
namespace Welletec.Polynom.Engine.Metamodel.Enums
{
	public static class DirectionExtensions
	{
		private const string DirIn = "in";
		private const string DirOut = "out";
		private const string DirInOut = "inout";
		private const string DirReturn = "return";

		public static DirectionKind GetDirectionKind(this string umlDirection)
		{
			switch (umlDirection)
			{
				case DirIn:
					return DirectionKind.In;
				case DirOut:
					return DirectionKind.Out;
				case DirInOut:
					return DirectionKind.InOut;
				case DirReturn:
					return DirectionKind.Return;
			}
			// Any unmatched string, including null or different casing, falls back to In, so
			// unknown input reads as an input parameter.
			return DirectionKind.In;
		}

		public static string ToUmlString(this DirectionKind direction)
		{
			switch (direction)
			{
				case DirectionKind.In:
					return DirIn;
				case DirectionKind.InOut:
					return DirInOut;
				case DirectionKind.Out:
					return DirOut;
				case DirectionKind.Return:
					return DirReturn;
			}
			// An unlisted enum value likewise writes out as "in".
			return DirIn;
		}
	}
}
