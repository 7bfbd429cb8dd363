/*
 * Converts stored property values from an AblePropertyValues payload into API property value data
 * objects, choosing the kind of value from the type of the property definition.
 * GetPropertyValueDataAsync finds the value by object id in the matching typed list. It resolves
 * measure units and table columns through the session, loads image and binary content through the
 * file manager, and recurses cell by cell for tables. CreateDoublePropertyValueData handles the
 * three double modes and is also callable on its own. GetTemporaryFileName returns the stored file
 * name for image and binary values only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Numerics;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.Core.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Common
{
   public static class AblePropertyHelper
   {
      /// <summary>
      /// Picks the factory call from valueData.Mode, and each mode requires its own fields to be
      /// non-null: Simple needs Value, Range needs MinValue and MaxValue, and Tolerance needs Value
      /// plus both tolerances. When a required field is missing, the method returns null if
      /// onlySaveCondition is true and throws DoubleValueIsNull otherwise. An unknown mode throws
      /// IncorrectDoubleValueMode whatever onlySaveCondition is.
      /// </summary>
      public static IDoublePropertyValueData CreateDoublePropertyValueData(
         IDoublePropertyDefinition propertyDefinition, 
         DoublePropertyValueData valueData, 
         IMeasureUnit measureUnit = null,
         bool onlySaveCondition = false)
      {
         switch (valueData.Mode)
         {
            case DoubleValueMode.Simple:
            {
               if (valueData.Value.HasValue)
               {
                  return propertyDefinition.CreateDoublePropertyValueSimpleData((double)valueData.Value, measureUnit);
               }

               // Leaving the switch here sends a missing value to the null-or-throw decision below
               // the switch.
               break;
            }
            case DoubleValueMode.Range:
            {
               if (valueData.MinValue.HasValue && valueData.MaxValue.HasValue)
               {
                  return propertyDefinition.CreateDoublePropertyValueRangeData((double)valueData.MinValue, (double)valueData.MaxValue, measureUnit);
               }

               break;
            }
            case DoubleValueMode.Tolerance:
            {
               // For example, Value 10 with LowerTolerance missing does not build tolerance data
               // and falls through to the check below.
               if (valueData.Value.HasValue && valueData.LowerTolerance.HasValue && valueData.UpperTolerance.HasValue)
               {
                  return propertyDefinition.CreateDoublePropertyValueToleranceData((double)valueData.Value, (double)valueData.LowerTolerance, (double)valueData.UpperTolerance, measureUnit);
               }

               break;
            }
            default:
            {
               throw BadRequestException.IncorrectDoubleValueMode();
            }
         }

         // Only the missing-field path reaches this point, because every successful case has
         // already returned.
         if (onlySaveCondition)
            return null;
         
         throw BadRequestException.DoubleValueIsNull();
      }

      /// <summary>
      /// A null propertyValueObjectId means no value is stored, and the method returns null rather
      /// than failing. Each branch looks up its entry with Single, which throws
      /// InvalidOperationException when zero or several entries share that object id. Pattern
      /// matching takes the first case whose interface the definition implements.
      /// </summary>
      public static async Task<IPropertyValueData> GetPropertyValueDataAsync(ISession session, IFileManagerService fileManagerService, AblePropertyValues values, IPropertyDefinition propertyDefinition, int? propertyValueObjectId)
      {
         if (propertyValueObjectId == null)
            return null;
         
         switch (propertyDefinition)
         {
            case IStringPropertyDefinition stringPropertyDefinition:
            {
               var stringValueData = values.StringProperties.Single(x => x.ObjectId == propertyValueObjectId);
               return stringPropertyDefinition.CreateStringPropertyValueData(stringValueData.Value);
            }
            case IDoublePropertyDefinition doublePropertyDefinition:
            {
               var doubleValueData = values.DoubleProperties.Single(x => x.ObjectId == propertyValueObjectId);
               IMeasureUnit measureUnit = null;
                           
               // The measure unit is looked up only when the payload names one. Otherwise null is
               // passed, and onlySaveCondition stays false, so a double missing its required
               // fields throws.
               if (doubleValueData.MeasureUnit != null)
                  measureUnit = session.Objects.Get<IMeasureUnit>(doubleValueData.MeasureUnit.ObjectId.CreateIdentifier(IdentifiableObjectType.MeasureUnit));
                  
               return CreateDoublePropertyValueData(
                  doublePropertyDefinition,
                  doubleValueData,
                  measureUnit);
            }
            case IBooleanPropertyDefinition booleanPropertyDefinition:
            {
               var booleanValueData = values.BooleanProperties.Single(x => x.ObjectId == propertyValueObjectId);
               return booleanPropertyDefinition.CreateBooleanPropertyValueData(booleanValueData.Value);
            }
            case IColorPropertyDefinition colorPropertyDefinition:
            {
               var colorValueData = values.ColorProperties.Single(x => x.ObjectId == propertyValueObjectId);
               // Components are passed in A, R, G, B order. Color.FromArgb throws
               // ArgumentException if any converted component lies outside 0 to 255.
               return colorPropertyDefinition.CreateColorPropertyValueData(Color.FromArgb(
                  Convert.ToInt32(colorValueData.A), 
                  Convert.ToInt32(colorValueData.R), 
                  Convert.ToInt32(colorValueData.G), 
                  Convert.ToInt32(colorValueData.B)));
            }
            case IOpticPropertyDefinition opticPropertyDefinition:
            {
               var opticValueData = values.OpticProperties.Single(x => x.ObjectId == propertyValueObjectId);
               return opticPropertyDefinition.CreateOpticPropertyValueData(
                  opticValueData.Ambient, 
                  opticValueData.Diffuse, 
                  opticValueData.Emission, 
                  opticValueData.Shininess, 
                  opticValueData.Specularity, 
                  opticValueData.Transparency);
            }
            case IDateTimePropertyDefinition dateTimePropertyDefinition:
            {
               var dateTimeValueData = values.DateTimeProperties.Single(x => x.ObjectId == propertyValueObjectId);
               return dateTimePropertyDefinition.CreateDateTimePropertyValueData(
                  dateTimeValueData.Value,
                  dateTimeValueData.UseTime);
            }
            case IImagePropertyDefinition imagePropertyDefinition:
            {
               var imageValueData = values.ImageProperties.Single(x => x.ObjectId == propertyValueObjectId);
               // The stored Value is used as the key for fetching the image content, and the
               // content is loaded before the value data is created.
               var imageValue = await fileManagerService.GetAsync(imageValueData.Value);

               return imagePropertyDefinition.CreateImagePropertyValueData(imageValue);
            }
            case IRtfPropertyDefinition rtfPropertyDefinition:
            {
               var rtfValueData = values.RtfProperties.Single(x => x.ObjectId == propertyValueObjectId);
               return rtfPropertyDefinition.CreateRtfPropertyValueData(rtfValueData.Value);
            }
            case IIntegerPropertyDefinition integerPropertyDefinition:
            {
               var integerValueData = values.IntegerProperties.Single(x => x.ObjectId == propertyValueObjectId);
               // The ! only silences the nullable warning. A stored null still fails when .Value
               // is read.
               return integerPropertyDefinition.CreateIntegerPropertyValueData(integerValueData.Value!.Value);
            }
            case IBinaryPropertyDefinition binaryPropertyDefinition:
            {
               var binaryValueData = values.BinaryProperties.Single(x => x.ObjectId == propertyValueObjectId).Value;
               // A null binary value is replaced by an empty string before the fetch, whereas the
               // image branch passes its value as it is.
               var binaryValue = await fileManagerService.GetAsync(binaryValueData ?? string.Empty);
                        
               return binaryPropertyDefinition.CreateBinaryPropertyValueData(binaryValue);
            }
            case IGuidPropertyDefinition guidPropertyDefinition:
            {
               var guidValueData = values.GuidProperties.Single(x => x.ObjectId == propertyValueObjectId);    
               return guidPropertyDefinition.CreateGuidPropertyValueData(guidValueData.Value!.Value);
            }
            case IEnumPropertyDefinition enumPropertyDefinition:
            {
               var enumData = values.EnumProperties.Single(x => x.ObjectId == propertyValueObjectId);    
               return enumPropertyDefinition.CreateEnumPropertyValueData(enumData.Value!);
            }
            case ISetPropertyDefinition setPropertyDefinition:
            {
               var setData = values.SetProperties.Single(x => x.ObjectId == propertyValueObjectId); 
               // Copying into a HashSet collapses duplicates, so the entries "a", "b", "a" become
               // the set {"a", "b"}.
               ISet<string> setValues = new HashSet<string>();

               foreach (var setItem in setData.Values)
               {
                  setValues.Add(setItem);
               }

               return setPropertyDefinition.CreateSetPropertyValueData(setValues);
            }
            case IEnumBoolPropertyDefinition enumBoolPropertyDefinition:
            {
               var enumBoolData = values.EnumBoolProperties.Single(x => x.ObjectId == propertyValueObjectId);  
               // Single above has already thrown if no entry matched, so this check effectively
               // returns null only when the entry carries no value.
               if (enumBoolData?.Value == null)
                  return null;
               // The stored value maps back to one of the definition's own items, and both Value
               // and Description must match. Single throws if no item or several items match.
               var enumBoolItem = enumBoolPropertyDefinition.Items.Single(item => item.Value == enumBoolData.Value!.Value && item.Description == enumBoolData.Value!.Description);
               return enumBoolPropertyDefinition.CreateEnumBoolPropertyValueData(enumBoolItem);
            }
            case IEnumDoublePropertyDefinition enumDoublePropertyDefinition:
            {
               var enumDoubleData = values.EnumDoubleProperties.Single(x => x.ObjectId == propertyValueObjectId);  
               if (enumDoubleData?.Value == null)
                  return null;
               // double.Equals compares exactly, so 0.30000000000000004 does not match 0.3. Unlike
               // ==, it also treats NaN as equal to NaN.
               var enumDoubleItem = enumDoublePropertyDefinition.Items.Single(item => item.Value.Equals(enumDoubleData!.Value.Value) && item.Description == enumDoubleData.Value.Description);
               return enumDoublePropertyDefinition.CreateEnumDoublePropertyValueData(enumDoubleItem);
            }
            case IEnumIntPropertyDefinition enumIntPropertyDefinition:
            {
               var enumIntData = values.EnumIntProperties.Single(x => x.ObjectId == propertyValueObjectId);  
               if (enumIntData?.Value == null)
                  return null;
               // Int items match on both Value and Description, in the same way as the bool and
               // string variants.
               var enumIntItem = enumIntPropertyDefinition.Items.Single(item => item.Value == enumIntData.Value!.Value && item.Description == enumIntData.Value!.Description);
               return enumIntPropertyDefinition.CreateEnumIntPropertyValueData(enumIntItem);
            }
            case IEnumStringPropertyDefinition enumStringPropertyDefinition:
            {
               var enumStringData = values.EnumStringProperties.Single(x => x.ObjectId == propertyValueObjectId);  
               if (enumStringData?.Value == null)
                  return null;
               // String comparison here is ordinal and case-sensitive, because it uses the ==
               // operator.
               var enumStringItem = enumStringPropertyDefinition.Items.Single(item => item.Value == enumStringData.Value!.Value && item.Description == enumStringData.Value!.Description);
               return enumStringPropertyDefinition.CreateEnumStringPropertyValueData(enumStringItem);
            }
            case ITablePropertyDefinition tablePropertyDefinition:
            {
               var tableData = values.TableProperties.Single(x => x.ObjectId == propertyValueObjectId); 
               // The table becomes a jagged array with one inner array per row, each sized to the
               // column count.
               var propertyRows = new IAbstractValue[tableData.Rows.Count][];

               for (int i = 0; i < tableData?.Rows.Count; i++)
               {
                  var cells = new IAbstractValue[tableData.Columns.Count];

                  for (int j = 0; j < tableData?.Columns.Count; j++)
                  {
                     // Each column's definition is resolved through the session from the column's
                     // object id and type id. This lookup repeats for every row.
                     var param = tableData.Columns[j].TablePropertyDefinitionColumn!;
                     var columnPropertyDefinition = session.Objects.Get<ITablePropertyDefinitionColumn>(param.ObjectId.CreateIdentifier(param.TypeId)).GetPropertyDefinition();
                     // The recursion pairs cell j with column j, so each cell is built by the
                     // branch for its column's type. A cell without an object id hits the early
                     // return and becomes a null entry in the row.
                     cells[j] = await GetPropertyValueDataAsync(session, fileManagerService, values, columnPropertyDefinition, tableData?.Rows[i]?.CellValues[j]?.ObjectId);
                  }
                  
                  propertyRows[i] = cells;
               }
                        
               return tablePropertyDefinition.CreateTablePropertyValueData(propertyRows);
            }
            default:
            {
               // Any definition type not listed above is rejected as a bad request.
               throw BadRequestException.IncorrectPropertyDefinitionType();
            }
         }
      }

      /// <summary>
      /// Returns an empty string for every type other than image and binary, and also when
      /// propertyDefinitionTypeId is null. For image and binary types, Single throws if the id does
      /// not match exactly one entry.
      /// </summary>
      public static string GetTemporaryFileName(AblePropertyValues values, IdentifiableObjectType? propertyDefinitionTypeId, int? propertyValueObjectId)
      {
         var fileName = string.Empty;
         if (propertyDefinitionTypeId == IdentifiableObjectType.ImagePropertyDefinition)
         {
            fileName = values.ImageProperties.Single(x => x.ObjectId == propertyValueObjectId).Value;
         }

         // The two checks are independent, but a type id equals at most one of them, so at most
         // one lookup runs.
         if (propertyDefinitionTypeId == IdentifiableObjectType.BinaryPropertyDefinition)
         {
            fileName = values.BinaryProperties.Single(x => x.ObjectId == propertyValueObjectId).Value;
         }

         return fileName;
      }
   }
}
