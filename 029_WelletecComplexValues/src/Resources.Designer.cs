using System.Resources;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Welletec.ComplexValues
{
	public static class Resources
	{
		private static ResourceManager _ResourceManager;

		internal static CultureInfo Culture { get; set; }

		public static ResourceManager ResourceManager
		{
			get
			{
				return _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));
			}
		}

		private static string GetString(string resourceKey, string defaultValue = null)
		{
			return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
		}


		public static string IncompatibleComplexValueTypes
		{
			get
			{
				return GetString("IncompatibleComplexValueTypes", string.Empty);
			}

		}

		public static string ComplexValueTypeWithId_NotFound
		{
			get
			{
				return GetString("ComplexValueTypeWithId_NotFound", string.Empty);
			}

		}

		public static string UnsupportedComparisonMethod_
		{
			get
			{
				return GetString("UnsupportedComparisonMethod_", string.Empty);
			}

		}

		public static string AngleValue
		{
			get
			{
				return GetString("AngleValue", string.Empty);
			}

		}

		public static string AngleValue_Degrees
		{
			get
			{
				return GetString("AngleValue_Degrees", string.Empty);
			}

		}

		public static string AngleValue_DegreesMinutesSeconds
		{
			get
			{
				return GetString("AngleValue_DegreesMinutesSeconds", string.Empty);
			}

		}

		public static string AngleValue_Radians
		{
			get
			{
				return GetString("AngleValue_Radians", string.Empty);
			}

		}

		public static string BinaryValue
		{
			get
			{
				return GetString("BinaryValue", string.Empty);
			}

		}

		public static string ImageValue
		{
			get
			{
				return GetString("ImageValue", string.Empty);
			}

		}

		public static string ReferenceValue
		{
			get
			{
				return GetString("ReferenceValue", string.Empty);
			}

		}

		public static string BooleanValue
		{
			get
			{
				return GetString("BooleanValue", string.Empty);
			}

		}

		public static string Brackets_Angle
		{
			get
			{
				return GetString("Brackets_Angle", string.Empty);
			}

		}

		public static string Brackets_Curly
		{
			get
			{
				return GetString("Brackets_Curly", string.Empty);
			}

		}

		public static string Brackets_None
		{
			get
			{
				return GetString("Brackets_None", string.Empty);
			}

		}

		public static string Brackets_Round
		{
			get
			{
				return GetString("Brackets_Round", string.Empty);
			}

		}

		public static string Brackets_Square
		{
			get
			{
				return GetString("Brackets_Square", string.Empty);
			}

		}

		public static string DimensionValue
		{
			get
			{
				return GetString("DimensionValue", string.Empty);
			}

		}

		public static string DimensionValue_Diameter
		{
			get
			{
				return GetString("DimensionValue_Diameter", string.Empty);
			}

		}

		public static string DimensionValue_Hole
		{
			get
			{
				return GetString("DimensionValue_Hole", string.Empty);
			}

		}

		public static string DimensionValue_Length
		{
			get
			{
				return GetString("DimensionValue_Length", string.Empty);
			}

		}

		public static string DimensionValue_Radius
		{
			get
			{
				return GetString("DimensionValue_Radius", string.Empty);
			}

		}

		public static string DimensionValue_Shaft
		{
			get
			{
				return GetString("DimensionValue_Shaft", string.Empty);
			}

		}

		public static string DimensionValue_Square
		{
			get
			{
				return GetString("DimensionValue_Square", string.Empty);
			}

		}

		public static string IntegerValue
		{
			get
			{
				return GetString("IntegerValue", string.Empty);
			}

		}

		public static string MarkerValue
		{
			get
			{
				return GetString("MarkerValue", string.Empty);
			}

		}

		public static string MeasurandValue
		{
			get
			{
				return GetString("MeasurandValue", string.Empty);
			}

		}

		public static string Precision
		{
			get
			{
				return GetString("Precision", string.Empty);
			}

		}

		public static string RoughnessValue
		{
			get
			{
				return GetString("RoughnessValue", string.Empty);
			}

		}

		public static string StringValue
		{
			get
			{
				return GetString("StringValue", string.Empty);
			}

		}

		public static string StringValue_IgnoreCase
		{
			get
			{
				return GetString("StringValue_IgnoreCase", string.Empty);
			}

		}

		public static string TextValue
		{
			get
			{
				return GetString("TextValue", string.Empty);
			}

		}

		public static string ThreadValue
		{
			get
			{
				return GetString("ThreadValue", string.Empty);
			}

		}

		public static string ThreadValue_2Entrances
		{
			get
			{
				return GetString("ThreadValue_2Entrances", string.Empty);
			}

		}

		public static string ThreadValue_3Entrances
		{
			get
			{
				return GetString("ThreadValue_3Entrances", string.Empty);
			}

		}

		public static string ThreadValue_4Entrances
		{
			get
			{
				return GetString("ThreadValue_4Entrances", string.Empty);
			}

		}

		public static string ThreadValue_6Entrances
		{
			get
			{
				return GetString("ThreadValue_6Entrances", string.Empty);
			}

		}

		public static string ThreadValue_8Entrances
		{
			get
			{
				return GetString("ThreadValue_8Entrances", string.Empty);
			}

		}

		public static string ThreadValue_GOST13536_68
		{
			get
			{
				return GetString("ThreadValue_GOST13536_68", string.Empty);
			}

		}

		public static string ThreadValue_GOST25229_82
		{
			get
			{
				return GetString("ThreadValue_GOST25229_82", string.Empty);
			}

		}

		public static string ThreadValue_GOST6111_52
		{
			get
			{
				return GetString("ThreadValue_GOST6111_52", string.Empty);
			}

		}

		public static string UnsupportedValueType
		{
			get
			{
				return GetString("UnsupportedValueType", string.Empty);
			}

		}

		public static string ValueTypeIsNotSupported
		{
			get
			{
				return GetString("ValueTypeIsNotSupported", string.Empty);
			}

		}

		public static string VariantValue
		{
			get
			{
				return GetString("VariantValue", string.Empty);
			}

		}

		public static string UnknownComplexValueType
		{
			get
			{
				return GetString("UnknownComplexValueType", string.Empty);
			}

		}

		public static string GeometricalToleranceValue_Sphere
		{
			get
			{
				return GetString("GeometricalToleranceValue_Sphere", string.Empty);
			}

		}

		public static string FailedToConvertComplexValue
		{
			get
			{
				return GetString("FailedToConvertComplexValue", string.Empty);
			}

		}

		public static string FailedToConvertStringToDouble
		{
			get
			{
				return GetString("FailedToConvertStringToDouble", string.Empty);
			}

		}

		public static string FailedToConvertStringToInteger
		{
			get
			{
				return GetString("FailedToConvertStringToInteger", string.Empty);
			}

		}

		public static string DoubleValue
		{
			get
			{
				return GetString("DoubleValue", string.Empty);
			}

		}

		public static string SurfaceGeometricalToleranceValue
		{
			get
			{
				return GetString("SurfaceGeometricalToleranceValue", string.Empty);
			}

		}

	}

}
