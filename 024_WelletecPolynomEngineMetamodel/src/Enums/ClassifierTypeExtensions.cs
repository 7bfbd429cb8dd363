namespace Welletec.Polynom.Engine.Metamodel.Enums
{
	public static class ClassifierTypeExtensions
	{
		public const string EaString = "EA_string";
		public const string EaBoolean = "EA_boolean";
		public const string EaDouble = "EA_double";
		public const string EaReal = "EA_real";
		public const string EaDateTime = "EA_DateTime";
		public const string EaBinary = "EA_Binary";
		public const string EaRtf = "EA_Rtf";

		/// <summary>
		/// The built-in types (Unknown up to Long, Void included) are primitive; classifier kinds
		/// (class, interface, enumeration, association, stereotype) are not.
		/// </summary>
		public static bool IsPrimitive(this ClassifierType type)
		{
			return type < ClassifierType.Classifier;
		}

		public static bool IsPrimitiveAttr(this ClassifierType type)
		{
			// Void is excluded for attributes but not for parameters; IsPrimitiveParam still
			// reports it as primitive.
			if (type == ClassifierType.Void)
				return false;
			
			return type.IsPrimitive();
		}

		public static bool IsPrimitiveParam(this ClassifierType type)
		{
			return type.IsPrimitive();
		}
	}
}
