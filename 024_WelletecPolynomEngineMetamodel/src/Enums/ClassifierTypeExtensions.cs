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
		/// The listed types return false and every other value returns true, including Void.
		/// </summary>
		public static bool IsPrimitive(this ClassifierType type)
		{
			switch (type)
			{
				case ClassifierType.String:
				case ClassifierType.Boolean:
				case ClassifierType.Double:
				case ClassifierType.Binary:
				case ClassifierType.RichString:
					return false;
			}
			
			return true;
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
